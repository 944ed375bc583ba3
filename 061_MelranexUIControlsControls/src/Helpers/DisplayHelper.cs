using System.Windows;

namespace Melranex.UI.Controls.Helpers;

/// <summary>
/// Display facts the controls need for placing popups in device pixels.
/// </summary>
public static class DisplayHelper
{
    /// <summary>
    /// The scaling Windows applies to the main window's display (1.0 at 96 DPI, 1.5 at 144 DPI).
    /// </summary>
    public static double GetWindowsDisplayScaling()
    {
        var window = Application.Current?.MainWindow;
        var source = window == null ? null : PresentationSource.FromVisual(window);
        return source?.CompositionTarget?.TransformToDevice.M11 ?? 1.0;
    }
}
