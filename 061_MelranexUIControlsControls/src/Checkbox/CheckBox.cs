/*
 * A CheckBox that is always two-state and toggles on Space key-down. Its OnKeyDown never calls the
 * base, so every other key is ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Melranex.UI.Controls.Controls.Checkbox;

public class CheckBox : System.Windows.Controls.CheckBox
{
    static CheckBox() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBox), new FrameworkPropertyMetadata(typeof(CheckBox)));

    public CheckBox() => IsThreeState = false;

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Space) OnClick();
    }
}
