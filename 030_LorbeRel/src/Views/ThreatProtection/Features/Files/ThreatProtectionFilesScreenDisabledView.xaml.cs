using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Files
{
    /// <summary>
    /// Interaction logic for ThreatProtectionFilesScreenDisabledView.xaml
    /// </summary>
    public partial class ThreatProtectionFilesScreenDisabledView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionFilesScreenDisabledViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionFilesScreenDisabledView()
        {
            InitializeComponent();
        }
    }
}
