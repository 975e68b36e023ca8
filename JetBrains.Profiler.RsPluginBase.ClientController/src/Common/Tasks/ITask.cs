using System;

namespace JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks
{
  /// <summary>
  /// A task of the test runner as the client controller sees it. Two tasks are the same task when
  /// Equals says so, whichever objects stand for them.
  /// </summary>
  public interface ITask : IEquatable<ITask>
  {
    bool IsNull { get; }

    bool IsTestContainerTask { get; }

    bool IsTestTask { get; }

    string RunnerId { get; }

    string TypeName { get; }

    string ShortName { get; }

    string AsString();
  }
}
