using System.Windows.Controls;

namespace LorbeRel.Views.Settings.ThreatProtection.Pages
{
    /// <summary>
    /// The view of ThreatProtectionOnboardingViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionOnboardingView : UserControl
    {
        public ThreatProtectionOnboardingView()
        {
            InitializeComponent();
        }
    }
}
