using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.StartScreen
{
    /// <summary>
    /// Interaction logic for ThreatProtectionContainerView.xaml
    /// </summary>
    public partial class ThreatProtectionContainerView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionContainerView()
        {
            InitializeComponent();
        }
    }
}
