using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenEnabledView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenEnabledView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenEnabledViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenEnabledView()
        {
            InitializeComponent();
        }
    }
}
