/*
 * Extends the shared dotCover application descriptor so the standalone main window builds its main
 * menu from the "MainMenuStandalone" action.
 */
using JetBrains.dotCover.ShellBase;
using JetBrains.UI.Standalone.StdApplicationUI.MainWindow;

namespace JetBrains.dotCover.StandaloneRunner
{
  internal class StandaloneRunnerApplicationDescriptor : DotCoverApplicationDescriptor
  {
    public StandaloneRunnerApplicationDescriptor()
    {
      Bag.Set(StandaloneApplicationMainWindow.MainMenuActionID, "MainMenuStandalone");
    }
  }
}
