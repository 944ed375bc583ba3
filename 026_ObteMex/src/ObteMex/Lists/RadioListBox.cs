/*
 * A ListBox that uses its own default style and reports itself to UI Automation through
 * GenericAutomationPeer rather than the standard ListBox peer.
 */
namespace ObteMex.Lists
{
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using ObteMex.UIAutomation;

    public class RadioListBox : ListBox
    {
        static RadioListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioListBox), new FrameworkPropertyMetadata(typeof(RadioListBox)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }
    }
}
