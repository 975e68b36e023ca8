/*
 * Routes profiled unit test runs through a product facade that a subclass supplies, rather than
 * starting the task runner directly. On the first Run call, the launch and the IDs of all its runs
 * are announced to the facade once. If that announcement returns false, every later run is marked
 * stopped without executing. Otherwise a run with a metro controller goes through ExecuteMetroItem
 * and any other run through ExecuteItem, and a false result stops the run. Client messages are
 * logged through the facade, and any reported failure aborts the group and stops the launch.
 */
using System;
using System.Linq;
using JetBrains.ReSharper.TaskRunnerFramework;
using JetBrains.ReSharper.UnitTestFramework;
using JetBrains.Profiler.RsMediatorBase;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Messaging;
using JetBrains.Util;

namespace JetBrains.Profiler.RsPluginBase
{
  public abstract class ProfilerTaskRunnerHostControllerBase : TaskRunnerHostControllerBase
  {
    protected readonly IUnitTestLaunch myLaunch;
    /// <summary>
    /// True until the first Run call makes the announcement; it is cleared even if the announcement
    /// fails, so the announcement is never retried.
    /// </summary>
    protected bool myFirstRun;
    /// <summary>
    /// Holds the one-time announcement result, which every Run call checks.
    /// </summary>
    protected bool myLaunchInitialized;

    protected ProfilerTaskRunnerHostControllerBase(IUnitTestSessionManager sessionManager, IUnitTestLaunch launch, string remotingAddress)
      : base(sessionManager, launch, remotingAddress, 1u)
    {
      myLaunch = launch;
      myFirstRun = true;
    }

    /// <summary>
    /// Will be called each time before a test run is started.
    /// </summary>
    protected virtual void BeforeExecutionStarted()
    {
    }

    /// <summary>
    /// Ensures the launch initialization is performed only once.
    /// </summary>
    private void EnsureFirstRunInitializationPerformed()
    {
      if (!myFirstRun)
        return;

      var sessionId = SessionManager.CurrentSession.ID;
      var runIds = myLaunch.Runs.Select(run => run.ID).ToArray();
      myLaunchInitialized = ExecuteWithProductFacade(facade => facade.ExecutionItemGroupReadyToStart(sessionId, myLaunch.Id, runIds, UnitTestRunnerFacadeId));

      myFirstRun = false;
    }

    public override void Run(string remotingAddress, IUnitTestRun run)
    {
      // The hook runs before the first-run check, so on the first run it comes before the
      // announcement.
      BeforeExecutionStarted();
      EnsureFirstRunInitializationPerformed();
      var taskRunnerPath = GetTaskRunnerPathForRun(run);
      // When the group was not announced the run is marked stopped and is not executed.
      if (!myLaunchInitialized)
      {
        run.Stopped();
        return;
      }
      var metroRunController = run.RunController as IMetroRunController;
      if (metroRunController != null)
      {
        // The run is deferred so the facade decides when it starts; analysisFinished then
        // unregisters the package.
        TheAction performRun = () => { run.RunController.Run(UnitTestRunnerFacadeId, run, Launch); };
        TheAction analysisFinished = () => { metroRunController.UnregisterPackage(); };
        if (ExecuteWithProductFacade(facade => facade.ExecuteMetroItem(run.ID, metroRunController.PackageFullName, performRun, analysisFinished,
                                                                       () => StopRun(run))))
          return;

        run.Stopped();
      }
      else
      {
        // The task runner receives the remoting address and the run ID, and runs in its own
        // directory.
        if (ExecuteWithProductFacade(facade => facade.ExecuteItem(run.ID, taskRunnerPath.FullPath, new[] {remotingAddress, run.ID}, taskRunnerPath.Directory.FullPath,
                                                                  () => StopRun(run))))
          return;

        run.Stopped();
      }
    }

    protected virtual void StopRun(IUnitTestRun run)
    {
      run.Stopped();
    }

    public override void Abort()
    {
      ExecuteWithProductFacade(facade => facade.AbortGroup(myLaunch.Id, false, null));
    }

    public override void ClientMessage(string message)
    {
      var messagePack = ClientControllerMessagePack.FromString(message);
      ExecuteWithProductFacade(facade => messagePack.LogMessages(facade.LogMessage, facade.LogError));

      if (messagePack.HasFailures())
      {
        // Passing true with the failure description distinguishes this abort from the
        // user-initiated Abort above, which passes false and null.
        ExecuteWithProductFacade(facade => facade.AbortGroup(myLaunch.Id, true, messagePack.GetFailureDescription()));
        StopLaunch();
      }
    }

    private void StopLaunch()
    {
      // Runs still in NotRunning are left untouched before the launch is finished.
      foreach (var run in myLaunch.Runs.Where(x => x.RunStatus != UnitTestRunStatus.NotRunning))
        run.Stopped();

      myLaunch.Finished();
    }

    protected abstract string UnitTestRunnerFacadeId { get; }

    /// <summary>
    /// Run treats a false result as failure and marks the run stopped; Abort and ClientMessage
    /// ignore it.
    /// </summary>
    protected abstract bool ExecuteWithProductFacade(Action<IProductFacade> action);

    public abstract override TaskRunnerClientControllerInfo GetClientControllerInfo();
  }
}
