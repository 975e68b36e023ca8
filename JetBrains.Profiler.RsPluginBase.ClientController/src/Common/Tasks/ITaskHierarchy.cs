using System.Collections.Generic;

namespace JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks
{
  /// <summary>
  /// The started or finished task and the open tasks it is nested in.
  /// </summary>
  public interface ITaskHierarchy
  {
    ITask Task { get; }

    /// <summary>
    /// The open tasks, outermost first; the last one is Task.
    /// </summary>
    IList<ITask> Tasks { get; }
  }
}
