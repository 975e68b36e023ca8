/*
 * Restyles the docking site's tabbed document area once, when the shell component is constructed.
 * It sets the site background and adds brush, thickness and corner-radius entries under the
 * docking library's asset resource keys. Tabs get a grey-blue normal background, a blue active tab
 * with white text and glyph, and a near-white hover state with black text.
 */
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Themes;
using JetBrains.Application;
using JetBrains.UI.Standalone.Docking;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ShellComponent]
  internal class DockSiteTheming
  {
    /// <summary>
    /// Shared by the dock site background and the normal tab background and border, so inactive
    /// tabs blend into the site.
    /// </summary>
    private readonly SolidColorBrush myBackgroundBrush =
      new SolidColorBrush(Color.FromRgb(0xc7, 0xce, 0xda));

    /// <summary>
    /// Used for every active tab background and border, whether focused or only selected.
    /// </summary>
    private readonly SolidColorBrush myActiveTabItemBrush =
      new SolidColorBrush(Color.FromRgb(0x43, 0x94, 0xe6));

    private readonly SolidColorBrush myTabItemHoverBrush =
      new SolidColorBrush(Color.FromRgb(0xf8, 0xf8, 0xf8));

    public DockSiteTheming(IActiProDockSiteProvider dockSiteProvider)
    {
      var dockSite = dockSiteProvider.DockSite.Value;
      // If no dock site exists when this component is constructed, no theming is applied, and
      // nothing here tries again later.
      if (dockSite == null) return;
      dockSite.Background = myBackgroundBrush;
      // ResourceDictionary.Add throws if a key is already present, so this sequence relies on none
      // of these keys having been set on the dock site before.
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey,
        myActiveTabItemBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey,
        myActiveTabItemBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlPaddingNormalThicknessKey,
        new Thickness(0, 4, 0, 0));
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey,
        myActiveTabItemBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey,
        myActiveTabItemBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderActiveFocusedBrushKey,
        myActiveTabItemBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderActiveSelectedBrushKey,
        myActiveTabItemBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey,
        Brushes.White);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundSelectedBrushKey,
        Brushes.White);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundNormalBrushKey,
        myBackgroundBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderNormalBrushKey,
        myBackgroundBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundNormalBrushKey,
        Brushes.Black);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundHoverBrushKey,
        myTabItemHoverBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderHoverBrushKey,
        myTabItemHoverBrush);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundHoverBrushKey,
        Brushes.Black);
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey,
       Brushes.Black);
      // The bottom margin is -0.01 rather than zero, which shifts the header by a fraction of a
      // pixel; changing it alters where the header meets the tab content.
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey,
      new Thickness(0, 0, 0, -0.01));
      dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderNormalCornerRadiusKey,
        0);
    }
  }
}
