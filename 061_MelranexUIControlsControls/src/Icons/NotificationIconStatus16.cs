/*
 * A Control whose template renders a 16-size status icon from StateBrush. The brush defaults to
 * Brushes.Transparent rather than null, so templates always receive a brush until one is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Icons;

public class NotificationIconStatus16 : Control
{
    public static readonly DependencyProperty StateBrushProperty = DependencyProperty.Register
        (nameof(StateBrush), typeof(Brush), typeof(NotificationIconStatus16), new PropertyMetadata(Brushes.Transparent));

    static NotificationIconStatus16() => DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationIconStatus16), new FrameworkPropertyMetadata(typeof(NotificationIconStatus16)));
    public Brush? StateBrush
    {
        set => SetValue(StateBrushProperty, value);
        get => (Brush?)GetValue(StateBrushProperty);
    }
}
