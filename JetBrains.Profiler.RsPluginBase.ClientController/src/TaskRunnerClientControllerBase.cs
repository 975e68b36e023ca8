/*
 * Turns task-runner callbacks into calls on a ClientControllerEventsProcessor, which receives this
 * object as both of its constructor arguments. Each Before/After method hands back the processor's
 * string, and RemoteTask arguments are wrapped in a new TaskWrapper first. A private flag marks
 * whether a run is in progress, so run start and finish must alternate.
 */
using System;
using JetBrains.Profiler.RsPluginBase.ClientController.Common;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks;
using JetBrains.ReSharper.TaskRunnerFramework;

namespace JetBrains.Profiler.RsPluginBase.ClientController
{
  public abstract class TaskRunnerClientControllerBase :
    ITaskRunnerClientController,
    IClientControllerStrategy,
    IClientControllerDataStorage,
    IDisposable
  {
    private readonly ClientControllerEventsProcessor myProcessor;

    /// <summary>
    /// False until TrySetRunStarted succeeds.
    /// </summary>
    private bool myRunStarted;

    public abstract void HandleRunStarted();

    public abstract void HandleRunFinished();

    public abstract void HandleTaskStarted(ITaskHierarchy taskHierarchy);

    public abstract void HandleTaskFinished(ITaskHierarchy taskHierarchy);

    public abstract void HandleMeaningfulTaskGroupStarted();

    public abstract void HandleMeaningfulTaskGroupFinished();

    public abstract void AdditionalControllerInfo(string info);

    protected TaskRunnerClientControllerBase()
    {
      // This object implements both the strategy and the data-storage interfaces, so it fills both
      // parameters.
      myProcessor = new ClientControllerEventsProcessor(this, this);
    }

    public string BeforeRunStarted()
    {
      return myProcessor.BeforeRunStarted();
    }

    public string AfterRunFinished()
    {
      return myProcessor.AfterRunFinished();
    }

    public string BeforeTaskStarted(RemoteTask task)
    {
      // Each call builds a fresh wrapper, and wrappers compare equal by the RemoteTask they hold.
      return myProcessor.BeforeTaskStarted(new TaskWrapper(task));
    }

    public string AfterTaskFinished(RemoteTask task)
    {
      return myProcessor.AfterTaskFinished(new TaskWrapper(task));
    }

    public bool TrySetRunStarted()
    {
      // A second start before a finish fails and leaves the flag set.
      if (myRunStarted)
        return false;
      myRunStarted = true;
      return true;
    }

    public bool TrySetRunFinished()
    {
      // A finish with no started run fails; success clears the flag so the next start succeeds.
      if (!myRunStarted)
        return false;
      myRunStarted = false;
      return true;
    }

    public void Dispose()
    {
    }
  }
}
