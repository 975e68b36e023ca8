namespace JetBrains.Profiler.RsPluginBase.ClientController.Common
{
  /// <summary>
  /// Keeps whether the run is under way; each call returns false when the change is refused.
  /// </summary>
  public interface IClientControllerDataStorage
  {
    bool TrySetRunStarted();

    bool TrySetRunFinished();
  }
}
