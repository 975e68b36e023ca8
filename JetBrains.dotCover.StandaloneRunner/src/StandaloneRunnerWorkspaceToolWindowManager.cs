/*
 * Opens workspace content as a document window in the docking manager. Each window gets its own
 * lifetime, and the content is created for that lifetime, wrapped for display and activated.
 * Closing the frame asks the presenter to confirm closing and then terminates the lifetime, which
 * ends the content and the window's subscriptions.
 */
using System;
using ActiproSoftware.Windows.Controls.Docking;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.SnapshotCore.Services.Interface;
using JetBrains.UI.Application;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.Standalone.Docking;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ShellComponent]
  internal class StandaloneRunnerWorkspaceToolWindowManager : IWorkspaceToolWindowManager
  {
    private readonly IActiProDockingManager myActiProDockingManager;
    private readonly IUIApplication myUIApplication;
    private readonly Lifetime myLifetime;

    public StandaloneRunnerWorkspaceToolWindowManager(Lifetime lifetime, IActiProDockingManager actiProDockingManager,
      IUIApplication uiApplication)
    {
      myLifetime = lifetime;
      myActiProDockingManager = actiProDockingManager;
      myUIApplication = uiApplication;
    }

    public void ShowWorkspaceToolWindow(Func<Lifetime, IWorkspacePresentation> createContent)
    {
      myUIApplication.ShellLocks.ReentrancyGuard.ExecuteOrQueue("StandaloneRunnerWorkspaceToolWindowManager.ShowWorkspaceToolWindow",
        () =>
        {
          // Nesting under myLifetime means that shell shutdown also ends the lifetime of every
          // open workspace window.
          var lt = Lifetimes.Define(myLifetime);
          var content = createContent(lt.Lifetime);
          var documentWindow = myActiProDockingManager.CreateDocumentWindow(lt.Lifetime, content.Presenter.PresentableName);
          documentWindow.Window.Content = new EitherControl(content.View.Control);
          documentWindow.Window.Activate();
          documentWindow.Frame.Closed.Advise(lt.Lifetime, () =>
          {
            // ConfirmClosing runs before Terminate, while the content's lifetime is still alive.
            content.Presenter.ConfirmClosing();
            lt.Terminate();
          });
        });
    }
  }
}
