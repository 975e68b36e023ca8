/*
 * Entry point that sets up logging with the current directory and arguments and shows the splash
 * screen. It then runs the standalone host with the runner's descriptor and returns the host's
 * exit code.
 */
using System;
using JetBrains.Application;
using JetBrains.dotCover.ShellBase;
using JetBrains.UI.Standalone.Host;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner
{
  internal static class StandaloneRunnerProgram
  {
    /// <summary>
    /// WPF windows, including the splash screen, require a single-threaded apartment main thread.
    /// </summary>
    [STAThread]
    public static int Main(string[] args)
    {
      DotCoverLoggerInitializer.Initialize("dotCover Standalone Runner",
        new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), args));

      var descriptor = new StandaloneRunnerApplicationDescriptor();
      StandaloneRunnerSplashScreen.Show();
      return JetStandaloneApplicationHost.RunApplication(() => descriptor, args, null, "StandaloneRunnerApplication");
    }
  }
}
