// Stand-in for the docking library and the platform's docking manager (ActiproSoftware.Windows.*,
// JetBrains.UI.Standalone.Docking, JetBrains.UI.CrossFramework): the dock site is a plain WPF
// control with no layout of its own; the docking manager keeps the open document windows as a
// list, each with its title, content and a frame that signals when the user closes it.
using System.Collections.Generic;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Docking;
using JetBrains.DataFlow;

namespace ActiproSoftware.Windows.Controls.Docking
{
  public class DockSite : Control
  {
  }
}

namespace ActiproSoftware.Windows.Themes
{
  /// <summary>
  /// The resource keys of the tabbed documents that a theme reads.
  /// </summary>
  public static class AssetResourceKeys
  {
    public static readonly object TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabControlPaddingNormalThicknessKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderActiveFocusedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemGlyphBackgroundSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemForegroundNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemForegroundHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderNormalCornerRadiusKey = new object();
  }
}

namespace JetBrains.UI.Standalone.Docking
{
  public interface IActiProDockSiteProvider
  {
    Property<DockSite> DockSite { get; }
  }

  public class ActiProDockSiteProvider : IActiProDockSiteProvider
  {
    private readonly Property<DockSite> myDockSite = new Property<DockSite>();

    public Property<DockSite> DockSite { get { return myDockSite; } }
  }

  public interface IActiProDockingManager
  {
    DocumentWindowDescriptor CreateDocumentWindow(Lifetime lifetime, string title);
  }

  /// <summary>
  /// Keeps each document window open while the lifetime it was created with lasts.
  /// </summary>
  public class ActiProDockingManager : IActiProDockingManager
  {
    private readonly List<DocumentWindowDescriptor> myDocumentWindows = new List<DocumentWindowDescriptor>();

    public IList<DocumentWindowDescriptor> DocumentWindows { get { return myDocumentWindows; } }

    public DocumentWindowDescriptor CreateDocumentWindow(Lifetime lifetime, string title)
    {
      var documentWindow = new DocumentWindowDescriptor(title);
      myDocumentWindows.Add(documentWindow);
      lifetime.AddAction(() => myDocumentWindows.Remove(documentWindow));
      return documentWindow;
    }
  }

  public class DocumentWindowDescriptor
  {
    private readonly DocumentWindow myWindow;
    private readonly DocumentWindowFrame myFrame = new DocumentWindowFrame();

    public DocumentWindowDescriptor(string title)
    {
      myWindow = new DocumentWindow(title);
    }

    public DocumentWindow Window { get { return myWindow; } }
    public DocumentWindowFrame Frame { get { return myFrame; } }
  }

  public class DocumentWindow
  {
    public DocumentWindow(string title)
    {
      Title = title;
    }

    public string Title { get; private set; }
    public object Content { get; set; }
    public bool IsActive { get; private set; }

    public void Activate()
    {
      IsActive = true;
    }
  }

  public class DocumentWindowFrame
  {
    private readonly Signal myClosed = new Signal();

    public Signal Closed { get { return myClosed; } }

    /// <summary>
    /// The user closes the tab.
    /// </summary>
    public void Close()
    {
      myClosed.Fire();
    }
  }
}

namespace JetBrains.UI.CrossFramework
{
  /// <summary>
  /// Holds a control of either UI framework.
  /// </summary>
  public class EitherControl
  {
    public EitherControl(object control)
    {
      Control = control;
    }

    public object Control { get; private set; }
  }
}
