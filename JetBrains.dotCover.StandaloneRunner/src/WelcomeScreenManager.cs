/*
 * Builds the welcome screen and carries out the actions it triggers. ShowWelcomeScreen creates a
 * view model over the history manager with dotCover-specific text and passes itself in as the
 * actions executor. It places the control in a "Welcome" document window whose lifetime ends when
 * the frame closes. The remaining methods are the executor callbacks: they start, edit and run
 * coverage configurations through the cover-application routine, or open snapshots through the
 * snapshot routine.
 */
using System.Drawing;
using System.Windows;

using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.ProfilerLauncher.Actions;
using JetBrains.dotCover.ProfilerLauncher.Model;
using JetBrains.dotCover.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.SnapshotCore.Model.Interface;
using JetBrains.Profiler;
using JetBrains.Profiler.History;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Host.Configuration;
using JetBrains.Profiler.HistoryUI;
using JetBrains.Profiler.HistoryUI.ViewModel;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.Standalone.Docking;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ShellComponent]
  internal class WelcomeScreenManager : IWelcomeScreenActionsExecutor
  {
    private readonly Lifetime myLifetime;
    private readonly IHistoryManager myHistoryManager;
    private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;
    private readonly ICoverApplicationRoutine myCoverApplicationRoutine;
    private readonly IActiProDockingManager myActiProDockingManager;
    private readonly IRawApplicationTypeConverter myApplicationTypeConverter;

    public WelcomeScreenManager(Lifetime lifetime, IHistoryManager historyManager,
      IOpenSnapshotRoutine openSnapshotRoutine, ICoverApplicationRoutine coverApplicationRoutine,
      IActiProDockingManager actiProDockingManager, IRawApplicationTypeConverter applicationTypeConverter)
    {
      myLifetime = lifetime;
      myHistoryManager = historyManager;
      myOpenSnapshotRoutine = openSnapshotRoutine;
      myCoverApplicationRoutine = coverApplicationRoutine;
      myActiProDockingManager = actiProDockingManager;
      myApplicationTypeConverter = applicationTypeConverter;
    }

    public void ShowWelcomeScreen()
    {
      var productData = new ProductSpecificData(null, "Welcome to dotCover",
        "Perform coverage analysis, explore snapshots,\nfind new opportunities to improve your application",
        "Analyze", "Recently Analyzed Configurations", TextAlignment.Center);

      // Passing this routes the welcome screen's actions back to the executor methods below.
      var welcomeScreenVM = new WelcomeScreenVM(
        myLifetime, myHistoryManager, this, null, null, productData)
      {
        EmptyScreenBackground = Brushes.White
      };

      var welcomeScreen = new WelcomeScreenControl() { DataContext = welcomeScreenVM };

      // The welcome window's lifetime is nested in the component's lifetime, so it ends when the
      // frame closes or when the shell shuts down, whichever comes first.
      var welcomeScreenLifetimeDefinition = Lifetimes.Define(myLifetime);
      var documentWindow =
        myActiProDockingManager.CreateDocumentWindow(welcomeScreenLifetimeDefinition.Lifetime, "Welcome");
      documentWindow.Window.Content = new EitherControl(welcomeScreen);
      documentWindow.Window.Activate();
      documentWindow.Frame.Closed.Advise(welcomeScreenLifetimeDefinition.Lifetime,
        welcomeScreenLifetimeDefinition.Terminate);
    }

    public void LaunchNewProfile(ProfileGroup group)
    {
      // A null group yields a null application type, which is passed on to CoverApplication as it
      // is.
      var applicationType = group == null ? null : myApplicationTypeConverter.Convert(group);
      myCoverApplicationRoutine.CoverApplication(applicationType);
    }

    public void EditAndLaunchProfile(ProfileConfiguration configuration)
    {
      // If EditConfiguration returns null, nothing is run; otherwise the returned configuration,
      // not the one passed in, is the one that runs.
      var coverageConfiguration = myCoverApplicationRoutine.EditConfiguration(new CoverageConfiguration(configuration));
      if (coverageConfiguration != null)
        myCoverApplicationRoutine.RunConfiguration(coverageConfiguration);
    }

    public void Profile(ProfileConfiguration configuration)
    {
      // Runs the stored configuration directly, with no editing step.
      myCoverApplicationRoutine.RunConfiguration(new CoverageConfiguration(configuration));
    }

    public void Open(FileSystemPath path)
    {
      // A null path calls the routine's argument-less OpenSnapshot overload; a given path is
      // opened by its full path for loading and editing.
      if (path == null)
        myOpenSnapshotRoutine.OpenSnapshot();
      else
        myOpenSnapshotRoutine.OpenSnapshot(path.FullPath, SnapshotPersistenceState.LoadAndEdit);
    }
  }
}
