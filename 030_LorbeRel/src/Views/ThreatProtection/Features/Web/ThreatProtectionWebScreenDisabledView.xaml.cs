using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// Interaction logic for ThreatProtectionWebScreenDisabledView.xaml
    /// </summary>
    public partial class ThreatProtectionWebScreenDisabledView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionWebScreenDisabledViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionWebScreenDisabledView()
        {
            InitializeComponent();
        }
    }
}
