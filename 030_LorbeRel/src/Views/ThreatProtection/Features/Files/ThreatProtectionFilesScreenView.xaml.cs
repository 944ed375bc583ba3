using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenView()
        {
            InitializeComponent();
        }
    }
}
