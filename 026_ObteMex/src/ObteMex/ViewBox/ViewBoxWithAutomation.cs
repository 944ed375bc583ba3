/*
 * A Viewbox that looks up its default style by its own type, and that gives UI Automation clients
 * a GenericAutomationPeer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using ObteMex.UIAutomation;

namespace ObteMex.ViewBox
{
    public class ViewBoxWithAutomation : Viewbox
    {
        static ViewBoxWithAutomation()
        {
            // Override the dependency property metadata for default style key  
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewBoxWithAutomation),
                new FrameworkPropertyMetadata(typeof(ViewBoxWithAutomation)));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }
    }
}
