/*
 * Does the tool's actual work once the component container constructs it. The constructor checks
 * its dependencies, then queues one job on the threading service. That job either checks the
 * configuration file named on the command line and turns the outcome into the exit code, or builds
 * that configuration. Whether the job finishes or throws, the dispatcher is told to begin shutting
 * down afterwards.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Threading;
using JetBrains.DotTrace.ConsoleApplication;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml
{
  [ShellComponent]
  public class RunApplication
  {
    private readonly Lifetime myLifetime;
    private readonly IThreading myThreading;

    public RunApplication(
      [NotNull] Lifetime lifetime,
      [NotNull] IThreading threading,
      [NotNull] ConfigurationToXmlArgs args,
      [NotNull] IConsoleApplication consoleApplication,
      [NotNull] Components.LocalLaunchingServices launchingServices)
    {
      // Each dependency is checked before any field is set or any work is queued, so a null
      // argument fails here instead of inside the queued job.
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (threading == null)
        throw new ArgumentNullException("threading");
      if (args == null)
        throw new ArgumentNullException("args");
      if (consoleApplication == null)
        throw new ArgumentNullException("consoleApplication");
      if (launchingServices == null)
        throw new ArgumentNullException("launchingServices");

      myLifetime = lifetime;
      myThreading = threading;

      // The work goes to Run, which queues it under myLifetime with the name "Run Application"
      // rather than calling it inside the constructor.
      Run(() =>
            {
              // A passing check gives exit code 0 and a failing one gives 1. In build mode no exit
              // code is set here.
              if (args.CheckConfigOnly)
                consoleApplication.SetExitCode(launchingServices.CheckConfiguration(args.PathToXml) ? 0 : 1);
              else
                launchingServices.BuildConfiguration(args.PathToXml);
            });
    }

    private void Run([NotNull] Action action)
    {
      myThreading.Queue(myLifetime, "Run Application", () =>
                                                         {
                                                           try
                                                           {
                                                             action();
                                                           }
                                                           finally
                                                           {
                                                             // Placed in finally so that shutdown still begins
                                                             // when the job throws, not only when it completes.
                                                             myThreading.Dispatcher.BeginInvokeShutdown();
                                                           }
                                                         });
    }
  }
}
