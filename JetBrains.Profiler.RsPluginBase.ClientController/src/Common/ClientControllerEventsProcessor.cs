/*
 * Turns each run or task boundary reported by the runner into calls on the strategy and returns
 * the result as packed text. The data storage checks the order of the run boundaries. The task
 * boundaries are checked here against a stack of open tasks. The first test task to start opens
 * the meaningful group, and the group closes when that same task finishes. Every public method
 * goes through Process. Process records a message naming the boundary, runs the step, and turns
 * any exception into an error plus a failure before packing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Messaging;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks;

namespace JetBrains.Profiler.RsPluginBase.ClientController.Common
{
  /// <summary>
  /// Checks the order of the run and task boundaries, drives the strategy through them and
  /// returns, for each, a message pack as text for the host. Nothing here throws to the runner: a
  /// refused boundary or an exception of the strategy becomes a failure in the pack.
  /// </summary>
  public class ClientControllerEventsProcessor
  {
    private readonly IClientControllerStrategy myStrategy;
    private readonly IClientControllerDataStorage myDataStorage;
    /// <summary>
    /// Tasks started and not yet finished, outermost first. AfterTaskFinished accepts only the last
    /// one.
    /// </summary>
    private readonly List<ITask> myOpenTasks = new List<ITask>();
    /// <summary>
    /// The test task that opened the meaningful group, or null while no group is open. A test task
    /// nested inside it opens no second group.
    /// </summary>
    private ITask myMeaningfulTask;

    public ClientControllerEventsProcessor(IClientControllerStrategy strategy, IClientControllerDataStorage dataStorage)
    {
      myStrategy = strategy;
      myDataStorage = dataStorage;
    }

    public string BeforeRunStarted()
    {
      return Process("Run started", pack =>
      {
        if (myDataStorage.TrySetRunStarted())
          myStrategy.HandleRunStarted();
        else
          pack.AddFailure("The run was started again before it finished");
      });
    }

    public string AfterRunFinished()
    {
      return Process("Run finished", pack =>
      {
        if (myDataStorage.TrySetRunFinished())
          myStrategy.HandleRunFinished();
        else
          pack.AddFailure("The run finished without being started");
      });
    }

    public string BeforeTaskStarted(ITask task)
    {
      return Process("Task started: " + task.AsString(), pack =>
      {
        // No duplicate check is made: a task started twice is pushed twice and must finish twice.
        // Pushing before the hierarchy is built makes the hierarchy's Task this task.
        myOpenTasks.Add(task);
        var hierarchy = new TaskHierarchy(myOpenTasks);
        // The group is started before HandleTaskStarted, so the strategy already sees the group
        // open when it handles the task that opened it.
        if (task.IsTestTask && myMeaningfulTask == null)
        {
          myMeaningfulTask = task;
          myStrategy.HandleMeaningfulTaskGroupStarted();
        }
        myStrategy.HandleTaskStarted(hierarchy);
      });
    }

    public string AfterTaskFinished(ITask task)
    {
      return Process("Task finished: " + task.AsString(), pack =>
      {
        var innermost = myOpenTasks.LastOrDefault();
        // A task that is not the innermost one, or one never started, only adds a failure; the
        // stack and the group stay unchanged. Example: with [fixture, test] open, finishing
        // fixture gives "Task fixture finished, but the open task is test".
        if (innermost == null || !innermost.Equals(task))
        {
          pack.AddFailure(string.Format("Task {0} finished, but the open task is {1}", task.AsString(),
            innermost == null ? "none" : innermost.AsString()));
          return;
        }
        // The hierarchy is taken before the pop, so it still ends with the finishing task.
        var hierarchy = new TaskHierarchy(myOpenTasks);
        myOpenTasks.RemoveAt(myOpenTasks.Count - 1);
        myStrategy.HandleTaskFinished(hierarchy);
        // The group ends after HandleTaskFinished, the reverse of the order used at the start.
        if (myMeaningfulTask != null && myMeaningfulTask.Equals(task))
        {
          myMeaningfulTask = null;
          myStrategy.HandleMeaningfulTaskGroupFinished();
        }
      });
    }

    private static string Process(string message, Action<ClientControllerMessagePack> action)
    {
      var pack = new ClientControllerMessagePack();
      pack.AddMessage(message);
      try
      {
        action(pack);
      }
      catch (Exception e)
      {
        // The pack keeps its opening message as well, so it still names the boundary. Steps done
        // before the throw stay done; for example, a task pushed before HandleTaskStarted threw
        // remains open.
        pack.AddError(e.ToString());
        pack.AddFailure(e.Message);
      }
      return pack.ToString();
    }

    private sealed class TaskHierarchy : ITaskHierarchy
    {
      private readonly IList<ITask> myTasks;

      public TaskHierarchy(IEnumerable<ITask> openTasks)
      {
        // ToArray copies the list, so later pushes and pops leave a hierarchy held by the strategy
        // unchanged.
        myTasks = openTasks.ToArray();
      }

      /// <summary>
      /// Never empty here, because each caller builds the hierarchy while the current task is still
      /// in the list.
      /// </summary>
      public ITask Task { get { return myTasks[myTasks.Count - 1]; } }

      public IList<ITask> Tasks { get { return myTasks; } }
    }
  }
}
