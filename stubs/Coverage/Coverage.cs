// Stand-in for the coverage product and the profiler's history and welcome screen
// (JetBrains.dotCover.SnapshotCore.*, .ProfilerLauncher.*, JetBrains.Profiler.History, .HistoryUI):
// no coverage analysis is done. Opening a snapshot shows it in a workspace window; a new or edited
// configuration is asked for on the console in place of the dialogs; a run writes a snapshot file
// naming its configuration. Each routine tells every history component what happened.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.DataFlow;
using JetBrains.dotCover.ProfilerLauncher.Model;
using JetBrains.dotCover.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.SnapshotCore.Model.Interface;
using JetBrains.dotCover.SnapshotCore.Services.Interface;
using JetBrains.Profiler.Configurator;
using JetBrains.Profiler.History;
using JetBrains.Profiler.HistoryUI;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Host.Configuration;
using JetBrains.Util;

namespace JetBrains.dotCover.SnapshotCore.Model.Interface
{
  public enum SnapshotPersistenceState
  {
    LoadAndEdit
  }
}

namespace JetBrains.dotCover.SnapshotCore.Services.Interface
{
  public interface IWorkspaceToolWindowManager
  {
    void ShowWorkspaceToolWindow(Func<Lifetime, IWorkspacePresentation> createContent);
  }

  public interface IWorkspacePresentation
  {
    IWorkspacePresenter Presenter { get; }
    IWorkspaceView View { get; }
  }

  public interface IWorkspacePresenter
  {
    string PresentableName { get; }
    void ConfirmClosing();
  }

  public interface IWorkspaceView
  {
    object Control { get; }
  }
}

namespace JetBrains.dotCover.SnapshotCore.Actions.Interface
{
  public interface IOpenSnapshotRoutine
  {
    void OpenSnapshot();
    void OpenSnapshot(string fileName, SnapshotPersistenceState state);
  }

  public interface IOpenedSnapshotsHistory
  {
    void HandleSnapshotOpened(string snapshot);
  }

  public class OpenSnapshotRoutine : IOpenSnapshotRoutine
  {
    private readonly IEnumerable<IOpenedSnapshotsHistory> myHistories;
    private readonly IWorkspaceToolWindowManager myWorkspaceToolWindowManager;

    public OpenSnapshotRoutine(IEnumerable<IOpenedSnapshotsHistory> histories,
      IWorkspaceToolWindowManager workspaceToolWindowManager)
    {
      myHistories = histories;
      myWorkspaceToolWindowManager = workspaceToolWindowManager;
    }

    /// <summary>
    /// Asks for the file; an empty answer opens nothing.
    /// </summary>
    public void OpenSnapshot()
    {
      Console.Write("Snapshot file: ");
      var fileName = Console.ReadLine();
      if (!string.IsNullOrEmpty(fileName))
        OpenSnapshot(fileName, SnapshotPersistenceState.LoadAndEdit);
    }

    public void OpenSnapshot(string fileName, SnapshotPersistenceState state)
    {
      foreach (var history in myHistories)
        history.HandleSnapshotOpened(fileName);
      myWorkspaceToolWindowManager.ShowWorkspaceToolWindow(lifetime => new SnapshotPresentation(fileName));
    }

    private sealed class SnapshotPresentation : IWorkspacePresentation, IWorkspacePresenter, IWorkspaceView
    {
      private readonly string myFileName;

      public SnapshotPresentation(string fileName)
      {
        myFileName = fileName;
      }

      public IWorkspacePresenter Presenter { get { return this; } }
      public IWorkspaceView View { get { return this; } }
      public string PresentableName { get { return Path.GetFileName(myFileName); } }
      public object Control { get { return myFileName; } }

      /// <summary>
      /// A snapshot here holds no unsaved changes, so closing needs no answer.
      /// </summary>
      public void ConfirmClosing()
      {
      }
    }
  }
}

namespace JetBrains.dotCover.ProfilerLauncher.Model.Interface
{
  public interface ICoverageConfiguration
  {
    ProfileConfiguration Configuration { get; }
  }

  /// <summary>
  /// Gives the coverage product's application type, its name, for the host's one.
  /// </summary>
  public interface IRawApplicationTypeConverter
  {
    string Convert(ProfileGroup group);
  }

  /// <summary>
  /// Gives the host's configuration that a coverage configuration wraps.
  /// </summary>
  public interface IRawConfigurationConverter
  {
    ProfileConfiguration Convert(ICoverageConfiguration configuration);
  }

  public class RawConverter : IRawApplicationTypeConverter, IRawConfigurationConverter
  {
    public string Convert(ProfileGroup group)
    {
      return group.Name;
    }

    public ProfileConfiguration Convert(ICoverageConfiguration configuration)
    {
      return configuration.Configuration;
    }
  }
}

namespace JetBrains.dotCover.ProfilerLauncher.Model
{
  public class CoverageConfiguration : ICoverageConfiguration
  {
    public CoverageConfiguration(ProfileConfiguration configuration)
    {
      Configuration = configuration;
    }

    public ProfileConfiguration Configuration { get; private set; }
  }
}

namespace JetBrains.dotCover.ProfilerLauncher.Actions
{
  public interface ICoverApplicationRoutine
  {
    void CoverApplication(string applicationType);
    ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration);
    void RunConfiguration(ICoverageConfiguration configuration);
  }

  public interface ICoverageConfigurationsHistory
  {
    void HandleConfigurationAdded(ICoverageConfiguration configuration);
    void HandleConfigurationChanged(ICoverageConfiguration configuration, ICoverageConfiguration newConfiguration);
    void HandleConfigurationSnapshotReceived(ICoverageConfiguration configuration, string snapshot);
  }

  public class CoverApplicationRoutine : ICoverApplicationRoutine, INamingProvider, IBehaviorProvider
  {
    private readonly IEnumerable<ICoverageConfigurationsHistory> myHistories;
    private readonly IHostManager myHostManager;
    private readonly IConfigurator myConfigurator;

    public CoverApplicationRoutine(IEnumerable<ICoverageConfigurationsHistory> histories, IHostManager hostManager,
      IConfigurator configurator)
    {
      myHistories = histories;
      myHostManager = hostManager;
      myConfigurator = configurator;
    }

    /// <summary>
    /// Without an application type the user chooses one; a configuration made for it is recorded
    /// and run.
    /// </summary>
    public void CoverApplication(string applicationType)
    {
      var group = myHostManager.Groups.FirstOrDefault(g => g.Name == applicationType) ??
                  myConfigurator.SelectApplicationType(new ProfileMode[0], this);
      var configuration = group == null ? null : myConfigurator.NewConfiguration(group, this, this);
      if (configuration == null)
        return;
      var coverageConfiguration = new CoverageConfiguration(configuration);
      foreach (var history in myHistories)
        history.HandleConfigurationAdded(coverageConfiguration);
      RunConfiguration(coverageConfiguration);
    }

    public ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration)
    {
      var edited = myConfigurator.EditConfiguration(configuration.Configuration, this, this);
      if (edited == null)
        return null;
      var coverageConfiguration = new CoverageConfiguration(edited);
      foreach (var history in myHistories)
        history.HandleConfigurationChanged(configuration, coverageConfiguration);
      return coverageConfiguration;
    }

    public void RunConfiguration(ICoverageConfiguration configuration)
    {
      var snapshot = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".snapshot");
      File.WriteAllText(snapshot, configuration.Configuration.Executable + " " + configuration.Configuration.Arguments);
      foreach (var history in myHistories)
        history.HandleConfigurationSnapshotReceived(configuration, snapshot);
    }

    string INamingProvider.this[string id] { get { return null; } }

    object IBehaviorProvider.this[string id] { get { return null; } }
  }
}

namespace JetBrains.Profiler.History
{
  public enum UpdateConfigurationFlags
  {
    Name
  }

  public enum UpdateSnapshotFlags
  {
    Name
  }

  public interface IHistoryManager
  {
    void UpdateConfiguartion(ProfileConfiguration configuration, ProfileConfiguration newConfiguration,
      UpdateConfigurationFlags flags);
    void UpdateSnapshot(FileSystemPath snapshot, FileSystemPath newSnapshot, UpdateSnapshotFlags flags,
      ProfileConfiguration configuration);
  }

  /// <summary>
  /// The recent configurations and snapshots, newest first; an update replaces the old entry, or
  /// adds one when there is none, with the whole new entry.
  /// </summary>
  public class HistoryManager : IHistoryManager
  {
    private readonly List<ProfileConfiguration> myConfigurations = new List<ProfileConfiguration>();
    private readonly List<Tuple<FileSystemPath, ProfileConfiguration>> mySnapshots =
      new List<Tuple<FileSystemPath, ProfileConfiguration>>();

    public IList<ProfileConfiguration> Configurations { get { return myConfigurations; } }
    public IList<Tuple<FileSystemPath, ProfileConfiguration>> Snapshots { get { return mySnapshots; } }

    public void UpdateConfiguartion(ProfileConfiguration configuration, ProfileConfiguration newConfiguration,
      UpdateConfigurationFlags flags)
    {
      myConfigurations.Remove(configuration);
      myConfigurations.Insert(0, newConfiguration);
    }

    public void UpdateSnapshot(FileSystemPath snapshot, FileSystemPath newSnapshot, UpdateSnapshotFlags flags,
      ProfileConfiguration configuration)
    {
      mySnapshots.RemoveAll(entry => new[] {snapshot, newSnapshot}.Any(path => path != null && path.FullPath == entry.Item1.FullPath));
      mySnapshots.Insert(0, Tuple.Create(newSnapshot, configuration));
    }
  }
}

namespace JetBrains.Profiler.HistoryUI
{
  public interface IWelcomeScreenActionsExecutor
  {
    void LaunchNewProfile(ProfileGroup group);
    void EditAndLaunchProfile(ProfileConfiguration configuration);
    void Profile(ProfileConfiguration configuration);
    void Open(FileSystemPath path);
  }

  /// <summary>
  /// The welcome screen's view, bound to its view model; the stand-in draws nothing.
  /// </summary>
  public class WelcomeScreenControl : UserControl
  {
  }
}

namespace JetBrains.Profiler.HistoryUI.ViewModel
{
  /// <summary>
  /// The product's texts on the welcome screen.
  /// </summary>
  public class ProductSpecificData
  {
    public ProductSpecificData(ImageSource logo, string title, string description, string actionText,
      string historyTitle, TextAlignment alignment)
    {
    }
  }

  /// <summary>
  /// The welcome screen's model: the history to list and the executor of its actions.
  /// </summary>
  public class WelcomeScreenVM
  {
    public WelcomeScreenVM(Lifetime lifetime, IHistoryManager historyManager, IWelcomeScreenActionsExecutor executor,
      object actionsExtension, object footer, ProductSpecificData productData)
    {
      HistoryManager = historyManager;
      Executor = executor;
    }

    public IHistoryManager HistoryManager { get; private set; }
    public IWelcomeScreenActionsExecutor Executor { get; private set; }
    public System.Drawing.Brush EmptyScreenBackground { get; set; }
  }
}
