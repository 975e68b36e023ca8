/*
 * Records coverage configurations and opened snapshots in the shared history manager. Each handler
 * converts the dotCover configuration to its raw history form with the injected converter and
 * forwards it with the Name flag. Snapshot path strings are parsed into file system paths first.
 */
using JetBrains.Application;
using JetBrains.dotCover.ProfilerLauncher.Actions;
using JetBrains.dotCover.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.SnapshotCore.Actions.Interface;
using JetBrains.Profiler.History;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ShellComponent]
  internal class StandaloneRunnerHistory : ICoverageConfigurationsHistory, IOpenedSnapshotsHistory
  {
    public StandaloneRunnerHistory(IHistoryManager historyManager, IRawConfigurationConverter converter)
    {
      myHistoryManager = historyManager;
      myConverter = converter;
    }

    public void HandleConfigurationAdded(ICoverageConfiguration configuration)
    {
      // A new configuration has no earlier entry, so the same converted value is passed as both
      // the old and the new configuration.
      myHistoryManager.UpdateConfiguartion(myConverter.Convert(configuration), myConverter.Convert(configuration),
        UpdateConfigurationFlags.Name);
    }

    public void HandleConfigurationChanged(ICoverageConfiguration configuration, ICoverageConfiguration newConfiguration)
    {
      myHistoryManager.UpdateConfiguartion(myConverter.Convert(configuration), myConverter.Convert(newConfiguration),
        UpdateConfigurationFlags.Name);
    }

    public void HandleConfigurationSnapshotReceived(ICoverageConfiguration configuration, string snapshot)
    {
      // The snapshot is recorded together with the configuration that produced it, while
      // HandleSnapshotOpened below passes null for the configuration.
      myHistoryManager.UpdateSnapshot(null, FileSystemPath.Parse(snapshot), UpdateSnapshotFlags.Name,
        myConverter.Convert(configuration));
    }

    public void HandleSnapshotOpened(string snapshot)
    {
      myHistoryManager.UpdateSnapshot(null, FileSystemPath.Parse(snapshot), UpdateSnapshotFlags.Name, null);
    }

    private readonly IHistoryManager myHistoryManager;
    private readonly IRawConfigurationConverter myConverter;
  }
}
