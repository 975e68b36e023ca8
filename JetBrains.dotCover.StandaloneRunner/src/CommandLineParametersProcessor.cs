/*
 * Decides what the window shows at startup. If the first non-keyed command-line argument names an
 * existing file, it queues opening that file as a snapshot for loading and editing. Otherwise it
 * queues the welcome screen. Either action runs after a 0.3 second delay, tied to the shell
 * lifetime.
 */
using System;
using System.IO;
using JetBrains.Application;
using JetBrains.Application.Ide.Start.MainShell;
using JetBrains.DataFlow;
using JetBrains.dotCover.Infrastructure.Actions;
using JetBrains.dotCover.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.SnapshotCore.Model.Interface;
using JetBrains.Threading;
using JetBrains.UI.Standalone.Host;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ShellComponent]
  internal class CommandLineParametersProcessor
  {
    public CommandLineParametersProcessor(Lifetime lifetime, ICommandLine commandLine, IThreading threading,
      IOpenSnapshotRoutine openSnapshotRoutine, WelcomeScreenManager welcomeScreenManager)
    {
      if (commandLine.NonKeyedParameters.Count > 0)
      {
        var fileName = commandLine.NonKeyedParameters[0];
        // A missing or mistyped path falls through to the welcome screen instead of failing.
        if (File.Exists(fileName))
        {
          threading.QueueAt(lifetime, "OpenSnapshot", TimeSpan.FromSeconds(0.3),
            () => openSnapshotRoutine.OpenSnapshot(fileName, SnapshotPersistenceState.LoadAndEdit));
          return;
        }
      }

      threading.QueueAt(lifetime, "ShowWelcomeScreen", TimeSpan.FromSeconds(0.3),
        welcomeScreenManager.ShowWelcomeScreen);
    }
  }
}
