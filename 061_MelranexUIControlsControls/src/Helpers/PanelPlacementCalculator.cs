using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Melranex.UI.Controls.Helpers;

/// <summary>
/// Places tooltips and context menus below their control, centred on it, and centres a window on
/// its owner while leaving its shadow border outside the centred area.
/// </summary>
public static class PanelPlacementCalculator
{
    public static void OnToolTipOpening(object sender, ToolTipEventArgs e)
    {
        if (sender is FrameworkElement element)
        {
            ToolTipService.SetPlacement(element, PlacementMode.Custom);
            if (element.ToolTip is ToolTip toolTip)
            {
                toolTip.CustomPopupPlacementCallback = CenterBelow;
            }
        }
    }

    public static void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        if (sender is FrameworkElement { ContextMenu: { } menu } element)
        {
            menu.PlacementTarget = element;
            menu.Placement = PlacementMode.Custom;
            menu.CustomPopupPlacementCallback = CenterBelow;
        }
    }

    /// <summary>
    /// Centres the window on its owner (or the work area), measured by the part inside the shadow
    /// border's margin, so the visible part is centred rather than the shadow.
    /// </summary>
    public static void CenterWindowWithShadow(FrameworkElement shadowBorder, System.Windows.Window window)
    {
        var margin = shadowBorder.Margin;
        var width = double.IsNaN(window.Width) ? window.ActualWidth : window.Width;
        var height = double.IsNaN(window.Height) ? window.ActualHeight : window.Height;
        var area = window.Owner is { } owner && owner.WindowState != WindowState.Minimized
            ? new Rect(owner.Left, owner.Top, owner.ActualWidth, owner.ActualHeight)
            : SystemParameters.WorkArea;
        var visibleWidth = width - margin.Left - margin.Right;
        var visibleHeight = height - margin.Top - margin.Bottom;
        window.Left = area.Left + (area.Width - visibleWidth) / 2 - margin.Left;
        window.Top = area.Top + (area.Height - visibleHeight) / 2 - margin.Top;
    }

    private static CustomPopupPlacement[] CenterBelow(Size popupSize, Size targetSize, Point offset) =>
        new[]
        {
            new CustomPopupPlacement(new Point((targetSize.Width - popupSize.Width) / 2, targetSize.Height), PopupPrimaryAxis.Horizontal),
            new CustomPopupPlacement(new Point((targetSize.Width - popupSize.Width) / 2, -popupSize.Height), PopupPrimaryAxis.Horizontal),
        };
}
