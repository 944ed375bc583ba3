/*
 * Code-behind for a text box editor: a box selects all its text when it gains focus, mouse down
 * forces focus onto it, and pressing Return clears keyboard focus.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace LorbeRel.Views.Settings.AdvancedSettings
{
    public partial class CustomDnsSettingView : UserControl
    {
        public CustomDnsSettingView()
        {
            InitializeComponent();
        }

        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            textBox?.Select(0, textBox.Text.Length);
        }

        private void TextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBox)?.Focus();
            // Marking the event handled stops it bubbling further up the element tree.
            e.Handled = true;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
                Keyboard.ClearFocus();
        }
    }
}
