/*
 * Makes the toggle's click callable from the ComboBox, which uses it for Return.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Melranex.UI.Controls.Controls.Lists
{
    public class ComboBoxToggle : ToggleButton
    {
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            OnClick();
        }
    }
}
