/*
 * A ContentControl that carries a separate Button reference in a dependency property alongside its
 * content. The property defaults to null and has no change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Buttons;
public class ButtonContainer : ContentControl
{
    public static readonly DependencyProperty ButtonProperty = DependencyProperty.Register(nameof(Button), typeof(Button), typeof(ButtonContainer), new PropertyMetadata(null));

    /// <summary>
    /// The default style key is overridden to null rather than to this type.
    /// </summary>
    static ButtonContainer() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonContainer), new FrameworkPropertyMetadata((object?)null));

    public Button? Button
    {
        set => SetValue(ButtonProperty, value);
        get => (Button?)GetValue(ButtonProperty);
    }
}
