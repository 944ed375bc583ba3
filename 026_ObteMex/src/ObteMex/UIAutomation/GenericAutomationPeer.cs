using System.Windows;
using System.Windows.Automation.Peers;

namespace ObteMex.UIAutomation
{
    /// <summary>
    /// Automation peer that exposes any element, with its children, to UI automation clients under
    /// the element's own class name.
    /// </summary>
    public class GenericAutomationPeer : FrameworkElementAutomationPeer
    {
        public GenericAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        protected override string GetClassNameCore()
        {
            return Owner.GetType().Name;
        }

        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Custom;
        }
    }
}
