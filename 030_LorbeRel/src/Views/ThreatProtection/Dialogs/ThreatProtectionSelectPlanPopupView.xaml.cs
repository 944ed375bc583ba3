using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Dialogs
{
    /// <summary>
    /// Interaction logic for ThreatProtectionSelectPlanPopupView.xaml
    /// </summary>
    public partial class ThreatProtectionSelectPlanPopupView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionSelectPlanPopupViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionSelectPlanPopupView()
        {
            InitializeComponent();
        }
    }
}
