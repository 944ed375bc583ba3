using System.Windows;

namespace Melranex.UI.Controls.Controls.Bars;

/// <summary>
/// A bar with a line of information and one control marked with InfoBarControl.
/// </summary>
public class InfoBar : ControlBar
{
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(InfoBar), new PropertyMetadata(null));

    static InfoBar() => DefaultStyleKeyProperty.OverrideMetadata(typeof(InfoBar), new FrameworkPropertyMetadata(typeof(InfoBar)));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
}
