using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenSettingsView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenSettingsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenSettingsView()
        {
            InitializeComponent();
        }
    }
}
