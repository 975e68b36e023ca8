// Stand-in for the platform's shell (JetBrains.Application and the namespaces beside it): the
// component attribute, application descriptors, the composition that creates components, and
// the bases and plain types that the programs' components take or derive from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.Application.ActivityTrackingNew;
using JetBrains.Application.Communication;
using JetBrains.Application.DataContext;
using JetBrains.Application.Env.Components;
using JetBrains.Application.Env.RunsProducts;
using JetBrains.Application.ExceptionReport;
using JetBrains.Application.License;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Threading;

namespace JetBrains.Application
{
  /// <summary>
  /// Marks a class the shell creates; with a configuration name, only in that configuration.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ShellComponentAttribute : Attribute
  {
    public ShellComponentAttribute(string configuration = null)
    {
      Configuration = configuration;
    }

    public string Configuration { get; private set; }
  }

  public interface IApplicationDescriptor
  {
  }

  public abstract class ApplicationDescriptor : IApplicationDescriptor
  {
    public abstract Assembly AllAssembliesResourceAssembly { get; }
    public abstract string AllAssembliesResourceName { get; }
    public abstract bool DoCheckLicenseReuseOverNetwork { get; }
    public abstract IIssueTracker IssueTracker { get; }
    public abstract ILicenseSupport LicenseSupport { get; }
    public abstract IExceptionReportStrategy DefaultExceptionReportStrategy { get; }
    public abstract Icon ProductIcon { get; }
    public abstract string ProductName { get; }
  }

  /// <summary>
  /// Names the assemblies whose components make up the application. The platform and profiler
  /// assemblies are this stand-in itself, so only the custom ones hold components to create.
  /// </summary>
  public abstract class ComponentApplicationDescriptor : IApplicationDescriptor
  {
    protected ComponentApplicationDescriptor(IApplicationDescriptor applicationDescriptor)
    {
    }

    protected abstract IEnumerable<string> PlatformAssemblyNames { get; }
    protected abstract IEnumerable<string> ProfilerAssemblyNames { get; }
    protected abstract IEnumerable<string> CustomAssemblyNames { get; }

    internal IEnumerable<Assembly> ComponentAssemblies
    {
      get { return CustomAssemblyNames.Select(Assembly.Load); }
    }
  }

  /// <summary>
  /// Creates every given component type, eagerly, giving each constructor parameter a service
  /// instance or another component of that type; a sequence parameter gets every match.
  /// </summary>
  public sealed class ShellComposition
  {
    private readonly List<Type> myTypes;
    private readonly List<object> myInstances;
    private readonly HashSet<Type> myCreating = new HashSet<Type>();

    private ShellComposition(IEnumerable<Type> types, IEnumerable<object> services)
    {
      myTypes = types.ToList();
      myInstances = services.ToList();
    }

    public static IList<object> Compose(IEnumerable<Type> types, params object[] services)
    {
      var composition = new ShellComposition(types, services);
      foreach (var type in composition.myTypes)
        composition.GetOrCreate(type);
      return composition.myInstances;
    }

    /// <summary>
    /// The classes of the assemblies that carry the attribute for this configuration.
    /// </summary>
    public static IEnumerable<Type> ComponentTypes(IEnumerable<Assembly> assemblies, string configuration)
    {
      return assemblies.SelectMany(assembly => assembly.GetTypes()).Where(type =>
        type.GetCustomAttributes<ShellComponentAttribute>().Any(attribute =>
          attribute.Configuration == null || attribute.Configuration == configuration));
    }

    private object GetOrCreate(Type type)
    {
      var existing = myInstances.FirstOrDefault(instance => instance.GetType() == type);
      if (existing != null)
        return existing;
      if (!myCreating.Add(type))
        throw new InvalidOperationException("Circular dependency on " + type);
      var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
      var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, type)).ToArray();
      var created = constructor.Invoke(arguments);
      myInstances.Add(created);
      return created;
    }

    private object Resolve(Type parameterType, Type consumer)
    {
      if (parameterType.IsGenericType && parameterType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
      {
        var itemType = parameterType.GetGenericArguments()[0];
        var items = myInstances.Where(itemType.IsInstanceOfType).Concat(
          myTypes.Where(itemType.IsAssignableFrom).Select(GetOrCreate)).Distinct().ToArray();
        var array = Array.CreateInstance(itemType, items.Length);
        ((IList) items).CopyTo(array, 0);
        return array;
      }
      var service = myInstances.FirstOrDefault(parameterType.IsInstanceOfType);
      if (service != null)
        return service;
      var componentType = myTypes.FirstOrDefault(parameterType.IsAssignableFrom);
      if (componentType == null)
        throw new InvalidOperationException(string.Format("No component of type {0} for {1}", parameterType, consumer));
      return GetOrCreate(componentType);
    }
  }

  public interface IOneTimeInitializationHandler
  {
    void Initialize();
  }

  /// <summary>
  /// Runs its handlers once at start when that is allowed; a handler's exception goes to
  /// OnCheckFailed.
  /// </summary>
  public abstract class OneTimeInitializationManager
  {
    protected OneTimeInitializationManager(IEnumerable<IOneTimeInitializationHandler> handlers,
      ProductSettingsLocation productSettingsLocation, IApplicationDescriptor product,
      IProductCommandLine productCommandLine)
    {
      if (!IsOneTimeInitAllowed)
        return;
      foreach (var handler in handlers)
      {
        try
        {
          handler.Initialize();
        }
        catch (Exception ex)
        {
          OnCheckFailed(ex);
        }
      }
    }

    protected virtual bool IsOneTimeInitAllowed { get { return true; } }

    protected abstract void OnCheckFailed(Exception ex);
  }

  public interface IShellLocks
  {
    ReentrancyGuard ReentrancyGuard { get; }
  }
}

namespace JetBrains.Application.Env
{
  public interface IJetHost
  {
    void Run();
  }
}

namespace JetBrains.Application.Components
{
  public static class ProgramConfigurations
  {
    public const string VS_ADDIN = "VS_ADDIN";
  }
}

namespace JetBrains.Application.Env.Components
{
  public class ProductSettingsLocation
  {
  }

  public interface IProductCommandLine
  {
  }
}

namespace JetBrains.Application.Env.RunsProducts
{
  public class ProductConfigurations
  {
    private readonly bool myInternalMode;

    public ProductConfigurations(bool internalMode)
    {
      myInternalMode = internalMode;
    }

    public bool IsInternalMode()
    {
      return myInternalMode;
    }
  }
}

namespace JetBrains.Application.ExceptionReport
{
  public interface IIssueTracker
  {
  }

  public interface IExceptionReportStrategy
  {
  }
}

namespace JetBrains.Application.License
{
  public interface ILicenseSupport
  {
  }
}

namespace JetBrains.Application.Settings
{
  public interface ISettingsStore
  {
  }
}

namespace JetBrains.Application.Communication
{
  public class WebProxySettingsReader
  {
  }
}

namespace JetBrains.Application.DataContext
{
  public class DataContexts
  {
  }
}

namespace JetBrains.Application.ActivityTrackingNew
{
  public interface IActivityTracking
  {
  }
}

namespace JetBrains.ActionManagement
{
  public interface IActionManager
  {
  }

  public class ActionManager : IActionManager
  {
    public ActionManager(Lifetime lifetime, ProductConfigurations productConfigurations, DataContexts dataContexts,
      IShellLocks shellLocks, IActivityTracking activityTracking)
    {
    }
  }
}

namespace JetBrains.UI.ActionSystem.ShortcutManager
{
  public class ShortcutScheme
  {
  }

  public class SchemeEntry
  {
    public SchemeEntry(ShortcutScheme scheme)
    {
    }
  }

  public abstract class ShortcutManagerBase<TSchemeEntry>
  {
    protected ShortcutManagerBase(Lifetime lifetime, IActionManager actionManager)
    {
    }

    protected abstract TSchemeEntry CreateSchemeEntry(ShortcutScheme scheme);
  }
}

namespace JetBrains.UI.ToolWindowManagement
{
  public class ToolWindowDescriptor
  {
  }

  public abstract class TopLevelToolWindowFrameBase
  {
  }

  public abstract class TopLevelToolWindowFrameFactory
  {
    protected TopLevelToolWindowFrameFactory(Lifetime lifetime)
    {
    }

    public abstract TopLevelToolWindowFrameBase CreateTopLevelFrame(Lifetime lifetime, ToolWindowDescriptor toolWindowDescriptor);

    public abstract bool IsFrameRequired(ToolWindowDescriptor toolWindowDescriptor);
  }
}

namespace JetBrains.UI.Application
{
  public interface IMainWindow
  {
    IntPtr Handle { get; }
  }
}

namespace JetBrains.UI.Updates
{
  public class UpdatesLocalInfoManager
  {
  }

  /// <summary>
  /// Sets up the update checks in its constructor through Init.
  /// </summary>
  public abstract class UpdatesManager
  {
    protected UpdatesManager(Lifetime lifetime, IThreading threading, UpdatesLocalInfoManager updatesLocalInfoManager,
      IApplicationDescriptor applicationDescriptor, ProductSettingsLocation productSettingsLocation,
      ISettingsStore settingsStore, WebProxySettingsReader webProxySettingsReader)
    {
      Init(lifetime, applicationDescriptor, productSettingsLocation, settingsStore, webProxySettingsReader);
    }

    protected abstract void Init(Lifetime lifetime, IApplicationDescriptor applicationDescriptor,
      ProductSettingsLocation settingsLocation, ISettingsStore settingsStore, WebProxySettingsReader webProxySettingsReader);
  }
}
