using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.StartScreen
{
    /// <summary>
    /// Interaction logic for ThreatProtectionStartScreenView.xaml
    /// </summary>
    public partial class ThreatProtectionStartScreenView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionStartScreenViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionStartScreenView()
        {
            InitializeComponent();
        }
    }
}
