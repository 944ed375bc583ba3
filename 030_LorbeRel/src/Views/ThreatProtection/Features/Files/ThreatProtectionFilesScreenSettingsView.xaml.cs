using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenSettingsView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenSettingsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenSettingsView()
        {
            InitializeComponent();
        }
    }
}
