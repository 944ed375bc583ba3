using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for ThreatProtectionTrayView.xaml
    /// </summary>
    public partial class ThreatProtectionTrayView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionTrayViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionTrayView()
        {
            InitializeComponent();
        }
    }
}
