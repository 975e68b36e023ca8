/*
 * Wraps a RemoteTask as an ITask by copying the runner id at construction, and also the task id
 * when the task is meaningful. A null task gives IsNull with empty strings.
 */
using System;
using JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks;
using JetBrains.ReSharper.TaskRunnerFramework;

namespace JetBrains.Profiler.RsPluginBase.ClientController
{
  public class TaskWrapper : ITask, IEquatable<ITask>
  {
    private readonly RemoteTask myRemoteTask;

    public TaskWrapper(RemoteTask remoteTask)
    {
      myRemoteTask = remoteTask;
      RunnerId = string.Empty;
      TypeName = string.Empty;
      ShortName = string.Empty;
      // On null, RunnerId, TypeName and ShortName stay empty.
      if (remoteTask == null)
      {
        IsNull = true;
      }
      else
      {
        RunnerId = remoteTask.RunnerID;
        // A task that is not meaningful keeps IsTestTask false and TypeName empty.
        if (remoteTask.IsMeaningfulTask)
        {
          IsTestTask = true;
          TypeName = remoteTask.Id;
        }
      }
    }

    public bool Equals(ITask other)
    {
      if (object.ReferenceEquals(other, this))
        return true;
      if (object.ReferenceEquals(other, null))
        return false;
      // Equality is reference identity of the wrapped task, so two wrappers of null are also
      // equal. An ITask that is not a TaskWrapper is never equal.
      return other is TaskWrapper taskWrapper && object.ReferenceEquals(myRemoteTask, taskWrapper.myRemoteTask);
    }

    public bool IsNull { get; private set; }

    public bool IsTestContainerTask { get; private set; }

    public bool IsTestTask { get; private set; }

    public string RunnerId { get; private set; }

    public string TypeName { get; private set; }

    public string ShortName { get; private set; }

    public string AsString()
    {
      // A null task gives "null". Otherwise the result is the task's hash code in brackets,
      // followed by its own ToString text.
      return myRemoteTask == null ? "null" : $"[hash={myRemoteTask.GetHashCode()}] {myRemoteTask}";
    }

    public override string ToString()
    {
      return AsString();
    }
  }
}
