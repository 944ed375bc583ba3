/*
 * A Separator with a DividerSpacing dependency property, defaulting to DividerSpacing.None, and a
 * default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Dividers;

public class Divider : Separator
{
    /// <summary>
    /// The registered name is a string literal, so it has to stay equal to the CLR property name
    /// below.
    /// </summary>
    public static readonly DependencyProperty DividerSpacingProperty = DependencyProperty.Register("DividerSpacing", typeof(DividerSpacing), typeof(Divider), new PropertyMetadata(DividerSpacing.None));

    static Divider()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Divider), new FrameworkPropertyMetadata(typeof(Divider)));
    }

    public DividerSpacing DividerSpacing
    {
        set => SetValue(DividerSpacingProperty, value);
        get => (DividerSpacing)GetValue(DividerSpacingProperty);
    }
}
