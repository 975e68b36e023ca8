/*
 * Handles the exit action. The action is always enabled, and executing it asks the standalone host
 * routine to shut down with an Ok status.
 */
using JetBrains.ActionManagement;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Infrastructure.Actions.Interface;
using JetBrains.UI.Standalone.Host;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ActionHandler]
  [NotChecked, TimeBombIndependent, NotTrackable]
  internal class ExitApplicationActionHandler : ShellBasedActionHandler<StandaloneApplicationHostCanStillRun>
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate,
      StandaloneApplicationHostCanStillRun routine)
    {
      // Returning true enables the action unconditionally and never passes control on to
      // nextUpdate.
      return true;
    }

    public override void Execute(IDataContext context, DelegateExecute nextExecute,
      StandaloneApplicationHostCanStillRun routine)
    {
      routine.ShutdownRequested(StandaloneApplicationHostCanStillRun.ShutdownErrorStatus.Ok);
    }
  }
}
