/*
 * A tab control that returns a GenericAutomationPeer in place of the standard tab control
 * automation peer.
 */
using System.Windows.Automation.Peers;
using ObteMex.UIAutomation;

namespace LorbeRel.Views.Settings.Legacy
{
    public class AutomatableTabControl : System.Windows.Controls.TabControl
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }
    }
}
