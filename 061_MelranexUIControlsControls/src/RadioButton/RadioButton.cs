/*
 * Subclasses the WPF radio button, keys its default style to this type, and makes a Space key-down
 * call OnClick.
 */
using System.Windows;
using System.Windows.Input;

namespace Melranex.UI.Controls.Controls.RadioButton
{
    public class RadioButton : System.Windows.Controls.RadioButton
    {
        static RadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButton),
                new FrameworkPropertyMetadata(typeof(RadioButton)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Space is acted on, and base OnKeyDown is never called, for any key.
            if (e.Key == Key.Space)
            {
                OnClick();
            }
        }
    }
}
