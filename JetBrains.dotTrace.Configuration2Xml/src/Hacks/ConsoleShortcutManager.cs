/*
 * Registers a shortcut manager as a shell component for the VS_ADDIN configuration, built on
 * ShortcutManagerBase with the plain SchemeEntry type. Its only behavior is creating a new
 * SchemeEntry for each scheme the base class passes in.
 */
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.UI.ActionSystem.ShortcutManager;

namespace JetBrains.dotTrace.Configuration2Xml.Hacks
{
  [ShellComponent(ProgramConfigurations.VS_ADDIN)]
  public class ConsoleShortcutManager : ShortcutManagerBase<SchemeEntry>
  {
    public ConsoleShortcutManager(Lifetime lifetime,
      ActionManagement.IActionManager actionManager)
      : base(lifetime, actionManager)
    {
    }

    protected override SchemeEntry CreateSchemeEntry(ShortcutScheme scheme)
    {
      return new SchemeEntry(scheme);
    }
  }
}
