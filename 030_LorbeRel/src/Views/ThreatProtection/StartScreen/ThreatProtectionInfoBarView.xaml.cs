using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.StartScreen
{
    /// <summary>
    /// The view of ThreatProtectionInfoBarViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionInfoBarView : UserControl
    {
        public ThreatProtectionInfoBarView()
        {
            InitializeComponent();
        }
    }
}
