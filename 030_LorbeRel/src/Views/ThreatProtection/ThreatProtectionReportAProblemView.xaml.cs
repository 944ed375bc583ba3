using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection
{
    /// <summary>
    /// Interaction logic for ThreatProtectionReportAProblemView.xaml
    /// </summary>
    public partial class ThreatProtectionReportAProblemView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionReportAProblemViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionReportAProblemView()
        {
            InitializeComponent();
        }
    }
}
