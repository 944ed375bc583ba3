using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Checkboxes
{
    /// <summary>
    /// A check box drawn as a toggle switch by its own style.
    /// </summary>
    public class CheckboxToggleSwitch : CheckBox
    {
        static CheckboxToggleSwitch()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckboxToggleSwitch), new FrameworkPropertyMetadata(typeof(CheckboxToggleSwitch)));
        }
    }
}
