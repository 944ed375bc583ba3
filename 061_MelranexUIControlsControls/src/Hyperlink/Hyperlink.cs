/*
 * A TextBlock with its own default style that exposes an IsPressed flag, set on mouse down and
 * cleared on mouse up. It passes tooltip opening to PanelPlacementCalculator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Melranex.UI.Controls.Helpers;

namespace Melranex.UI.Controls.Controls.Hyperlink;

public class Hyperlink : TextBlock
{
    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(nameof(IsPressed), typeof(bool), typeof(Hyperlink), new PropertyMetadata(false));

    static Hyperlink() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Hyperlink), new FrameworkPropertyMetadata(typeof(Hyperlink)));

    /// <summary>
    /// The CLR setter is private. Any mouse button sets and clears the flag, not only the left one.
    /// </summary>
    public bool IsPressed
    {
        get => (bool)GetValue(IsPressedProperty);
        private set => SetValue(IsPressedProperty, value);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        IsPressed = true;
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
        base.OnMouseUp(e);
        IsPressed = false;
    }

    public Hyperlink() => ToolTipOpening += PanelPlacementCalculator.OnToolTipOpening!;
}
