/*
 * Registers an action manager as a shell component for the VS_ADDIN program configuration. It adds
 * nothing of its own and forwards the lifetime, product configurations, data contexts, shell locks
 * and activity tracking it receives to the ActionManager base constructor.
 */
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.Application.ActivityTrackingNew;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Env.RunsProducts;
using JetBrains.DataFlow;
using JetBrains.Annotations;

namespace JetBrains.dotTrace.Configuration2Xml.Hacks
{
  [ShellComponent(ProgramConfigurations.VS_ADDIN)]
  public class ConsoleActionManager : ActionManager
  {
    public ConsoleActionManager([NotNull]Lifetime lifetime, [NotNull]ProductConfigurations productConfigurations,
      [NotNull]DataContexts dataContexts, IShellLocks shellLocks, IActivityTracking activityTracking)
      : base(lifetime, productConfigurations, dataContexts, shellLocks, activityTracking)
    {
    }
  }
}
