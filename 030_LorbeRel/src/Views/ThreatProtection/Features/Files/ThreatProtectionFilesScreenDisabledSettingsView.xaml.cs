using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenDisabledSettingsView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenDisabledSettingsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenDisabledSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenDisabledSettingsView()
        {
            InitializeComponent();
        }
    }
}
