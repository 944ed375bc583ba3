using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of SecurityScoreWizardConductorViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SecurityScoreWizardConductorView : UserControl
    {
        public SecurityScoreWizardConductorView()
        {
            InitializeComponent();
        }
    }
}
