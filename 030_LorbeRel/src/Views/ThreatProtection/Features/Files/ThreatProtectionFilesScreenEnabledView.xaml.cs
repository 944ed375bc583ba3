using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenEnabledView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenEnabledView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenEnabledViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenEnabledView()
        {
            InitializeComponent();
        }
    }
}
