using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Bars;

/// <summary>
/// Base of the library's bars: CanvasContent is the free content drawn on the bar's canvas.
/// </summary>
public abstract class BaseBar : Control
{
    public static readonly DependencyProperty CanvasContentProperty =
        DependencyProperty.Register(nameof(CanvasContent), typeof(object), typeof(BaseBar), new PropertyMetadata(null));

    public object CanvasContent
    {
        get => GetValue(CanvasContentProperty);
        set => SetValue(CanvasContentProperty, value);
    }
}
