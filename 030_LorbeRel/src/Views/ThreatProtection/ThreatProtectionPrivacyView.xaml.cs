using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection
{
    /// <summary>
    /// The view of ThreatProtectionPrivacyViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionPrivacyView : UserControl
    {
        public ThreatProtectionPrivacyView()
        {
            InitializeComponent();
        }
    }
}
