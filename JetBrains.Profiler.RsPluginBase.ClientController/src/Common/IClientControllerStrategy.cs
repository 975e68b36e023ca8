using JetBrains.Profiler.RsPluginBase.ClientController.Common.Tasks;

namespace JetBrains.Profiler.RsPluginBase.ClientController.Common
{
  /// <summary>
  /// What a profiler plug-in does at the run and task boundaries that the events processor
  /// accepts.
  /// </summary>
  public interface IClientControllerStrategy
  {
    void HandleRunStarted();

    void HandleRunFinished();

    void HandleTaskStarted(ITaskHierarchy taskHierarchy);

    void HandleTaskFinished(ITaskHierarchy taskHierarchy);

    void HandleMeaningfulTaskGroupStarted();

    void HandleMeaningfulTaskGroupFinished();

    void AdditionalControllerInfo(string info);
  }
}
