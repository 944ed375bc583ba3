using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenView()
        {
            InitializeComponent();
        }
    }
}
