/*
 * A Control whose template renders a 24-size status icon from StateBrush. The brush defaults to
 * Brushes.Transparent rather than null, so templates always receive a brush until one is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Icons;

public class NotificationIconStatus24 : Control
{
    public static readonly DependencyProperty StateBrushProperty = DependencyProperty.Register
        (nameof(StateBrush), typeof(Brush), typeof(NotificationIconStatus24), new PropertyMetadata(Brushes.Transparent));

    static NotificationIconStatus24() => DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationIconStatus24), new FrameworkPropertyMetadata(typeof(NotificationIconStatus24)));

    public Brush? StateBrush
    {
        set => SetValue(StateBrushProperty, value);
        get => (Brush?)GetValue(StateBrushProperty);
    }
}
