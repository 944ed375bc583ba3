using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of KillSwitchWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class KillSwitchWizardView : UserControl
    {
        public KillSwitchWizardView()
        {
            InitializeComponent();
        }
    }
}
