using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of ThreatProtectionWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionWizardView : UserControl
    {
        public ThreatProtectionWizardView()
        {
            InitializeComponent();
        }
    }
}
