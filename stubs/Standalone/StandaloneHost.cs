// Stand-in for the platform's standalone application host and its UI (JetBrains.UI.Standalone.*,
// JetBrains.UI.Application, the action system, the product's descriptor base and logger): the host
// composes a program's shell components and action handlers with the services it makes, shows a
// main window with the dock site and the main menu, and runs the WPF loop and the threading queue
// until shutdown is requested.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Docking;
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Ide.Start.MainShell;
using JetBrains.DataFlow;
using JetBrains.dotCover.ProfilerLauncher.Actions;
using JetBrains.dotCover.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.ShellBase;
using JetBrains.dotCover.SnapshotCore.Actions.Interface;
using JetBrains.Profiler.Configurator;
using JetBrains.Profiler.History;
using JetBrains.Profiler.Host;
using JetBrains.Threading;
using JetBrains.UI.Application;
using JetBrains.UI.Standalone.Docking;
using JetBrains.UI.Standalone.Host;
using JetBrains.UI.Standalone.StdApplicationUI.MainWindow;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.UI.Standalone.Host
{
  public static class JetStandaloneApplicationHost
  {
    /// <summary>
    /// Composes the components of the descriptor's assembly and the additional ones for the
    /// configuration, runs until shutdown is requested and gives the shutdown status as exit code.
    /// </summary>
    public static int RunApplication(Func<DotCoverApplicationDescriptor> descriptorFactory, string[] args,
      IEnumerable<Assembly> additionalAssemblies, string configurationName)
    {
      var descriptor = descriptorFactory();
      var definition = Lifetimes.Define(null);
      var threading = new JetDispatcher();
      var canStillRun = new StandaloneApplicationHostCanStillRun(threading);
      var dockSiteProvider = new ActiProDockSiteProvider();
      dockSiteProvider.DockSite.Value = new DockSite();
      var assemblies = new[] {descriptor.GetType().Assembly}.Concat(additionalAssemblies ?? new Assembly[0]);
      var components = Compose(definition.Lifetime, threading, args,
        ShellComposition.ComponentTypes(assemblies, configurationName), descriptor, canStillRun, dockSiteProvider);
      new StandaloneApplicationMainWindow(descriptor, dockSiteProvider.DockSite.Value, components, canStillRun).Show();

      var uiDispatcher = Dispatcher.CurrentDispatcher;
      new Thread(() =>
      {
        threading.Run();
        uiDispatcher.InvokeShutdown();
      }).Start();
      Dispatcher.Run();
      definition.Terminate();
      return (int) canStillRun.Status.GetValueOrDefault();
    }

    /// <summary>
    /// Creates the given components and the coverage product's routines with the host's services:
    /// the lifetime, threading, command line, UI application, docking manager, history and the
    /// profiler host's application types and configurator.
    /// </summary>
    public static IList<object> Compose(Lifetime lifetime, JetDispatcher threading, string[] args,
      IEnumerable<Type> componentTypes, params object[] services)
    {
      var hostManager = HostManager.CreateDefault();
      return ShellComposition.Compose(
        componentTypes.Concat(new[] {typeof(OpenSnapshotRoutine), typeof(CoverApplicationRoutine), typeof(RawConverter)}),
        services.Concat(new object[]
          {
            lifetime, threading, new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), args), new UIApplication(),
            new ActiProDockingManager(), new HistoryManager(), hostManager, new ConsoleConfigurator(hostManager)
          }).ToArray());
    }
  }

  /// <summary>
  /// The arguments that are not options (those starting with "-"), as paths from the current
  /// directory.
  /// </summary>
  public class HostCommandLine : ICommandLine
  {
    private readonly IList<string> myNonKeyedParameters;

    public HostCommandLine(FileSystemPath currentDirectory, string[] args)
    {
      myNonKeyedParameters = args.Where(arg => !arg.StartsWith("-"))
        .Select(arg => System.IO.Path.Combine(currentDirectory.FullPath, arg)).ToList();
    }

    public IList<string> NonKeyedParameters { get { return myNonKeyedParameters; } }
  }

  public class StandaloneApplicationHostCanStillRun
  {
    private readonly IThreading myThreading;

    public StandaloneApplicationHostCanStillRun(IThreading threading)
    {
      myThreading = threading;
    }

    public enum ShutdownErrorStatus
    {
      Ok
    }

    public ShutdownErrorStatus? Status { get; private set; }

    public void ShutdownRequested(ShutdownErrorStatus status)
    {
      Status = status;
      myThreading.Dispatcher.BeginInvokeShutdown();
    }
  }
}

namespace JetBrains.Application.Ide.Start.MainShell
{
  public interface ICommandLine
  {
    IList<string> NonKeyedParameters { get; }
  }
}

namespace JetBrains.UI.Standalone.StdApplicationUI.MainWindow
{
  /// <summary>
  /// The main window: the main menu (the action group the descriptor names, holding the action
  /// handlers) above the dock site. Closing it requests shutdown.
  /// </summary>
  public class StandaloneApplicationMainWindow : Window
  {
    public const string MainMenuActionID = "MainMenuActionID";

    public StandaloneApplicationMainWindow(DotCoverApplicationDescriptor descriptor, DockSite dockSite,
      IList<object> components, StandaloneApplicationHostCanStillRun canStillRun)
    {
      var context = new ShellDataContext(components);
      var group = new MenuItem {Header = descriptor.Bag[MainMenuActionID]};
      foreach (var handler in components.OfType<IActionHandler>())
      {
        var item = new MenuItem
                   {
                     Header = handler.GetType().Name,
                     IsEnabled = handler.Update(context, new ActionPresentation(), () => false)
                   };
        item.Click += (sender, e) => handler.Execute(context, () => { });
        group.Items.Add(item);
      }
      var menu = new Menu();
      menu.Items.Add(group);
      DockPanel.SetDock(menu, Dock.Top);
      var panel = new DockPanel();
      panel.Children.Add(menu);
      panel.Children.Add(dockSite);
      Content = panel;
      Closed += (sender, e) => canStillRun.ShutdownRequested(StandaloneApplicationHostCanStillRun.ShutdownErrorStatus.Ok);
    }
  }
}

namespace JetBrains.dotCover.ShellBase
{
  public abstract class DotCoverApplicationDescriptor
  {
    private readonly PropertyBag myBag = new PropertyBag();

    public PropertyBag Bag { get { return myBag; } }
  }

  public class PropertyBag : Dictionary<string, object>
  {
    public void Set(string key, object value)
    {
      this[key] = value;
    }
  }

  public static class DotCoverLoggerInitializer
  {
    public static void Initialize(string productName, HostCommandLine commandLine)
    {
      Logger.Source = productName;
      Logger.Log("started with " + string.Join(" ", commandLine.NonKeyedParameters));
    }
  }
}

namespace JetBrains.Util.Logging
{
  /// <summary>
  /// Writes to the standard error, each line marked with the product name.
  /// </summary>
  public static class Logger
  {
    internal static string Source;

    internal static void Log(string message)
    {
      Console.Error.WriteLine("{0}: {1}", Source, message);
    }

    public static void CatchSilent(Action action)
    {
      try
      {
        action();
      }
      catch (Exception e)
      {
        Log(e.ToString());
      }
    }
  }
}

namespace JetBrains.Util
{
  public static class FileSystemUtil
  {
    public static FileSystemPath GetCurrentDirectory()
    {
      return new FileSystemPath(Environment.CurrentDirectory);
    }
  }
}

namespace JetBrains.UI.Application
{
  public interface IUIApplication
  {
    IShellLocks ShellLocks { get; }
  }

  public class UIApplication : IUIApplication, IShellLocks
  {
    public IShellLocks ShellLocks { get { return this; } }

    public ReentrancyGuard ReentrancyGuard { get { return ReentrancyGuard.Current; } }
  }
}

namespace JetBrains.ActionManagement
{
  /// <summary>
  /// Marks an action handler, which the shell creates as it does its components.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ActionHandlerAttribute : ShellComponentAttribute
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class NotCheckedAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class TimeBombIndependentAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class NotTrackableAttribute : Attribute
  {
  }

  public class ActionPresentation
  {
  }

  public delegate bool DelegateUpdate();

  public delegate void DelegateExecute();

  public interface IActionHandler
  {
    bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);
    void Execute(IDataContext context, DelegateExecute nextExecute);
  }
}

namespace JetBrains.Application.DataContext
{
  public interface IDataContext
  {
    T GetComponent<T>();
  }

  /// <summary>
  /// Gives the shell's components to the actions.
  /// </summary>
  public class ShellDataContext : IDataContext
  {
    private readonly IEnumerable<object> myComponents;

    public ShellDataContext(IEnumerable<object> components)
    {
      myComponents = components;
    }

    public T GetComponent<T>()
    {
      return myComponents.OfType<T>().First();
    }
  }
}

namespace JetBrains.dotCover.Infrastructure.Actions.Interface
{
  /// <summary>
  /// An action handler given the shell component T by the data context.
  /// </summary>
  public abstract class ShellBasedActionHandler<T> : IActionHandler
  {
    public abstract bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate,
      T component);

    public abstract void Execute(IDataContext context, DelegateExecute nextExecute, T component);

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return Update(context, presentation, nextUpdate, context.GetComponent<T>());
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      Execute(context, nextExecute, context.GetComponent<T>());
    }
  }
}
