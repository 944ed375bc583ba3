using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenDisabledSettingsView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenDisabledSettingsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenDisabledSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenDisabledSettingsView()
        {
            InitializeComponent();
        }
    }
}
