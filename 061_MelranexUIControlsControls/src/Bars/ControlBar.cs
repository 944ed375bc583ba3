using System.Windows;
using System.Windows.Markup;

namespace Melranex.UI.Controls.Controls.Bars;

/// <summary>
/// A bar that hosts one control (a button, a toggle, ...) given as its content.
/// </summary>
[ContentProperty(nameof(Control))]
public class ControlBar : BaseBar
{
    public static readonly DependencyProperty ControlProperty =
        DependencyProperty.Register(nameof(Control), typeof(object), typeof(ControlBar), new PropertyMetadata(null));

    public object Control
    {
        get => GetValue(ControlProperty);
        set => SetValue(ControlProperty, value);
    }
}
