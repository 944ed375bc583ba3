using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of DarkWebMonitorWizardViewModel, DarkWebMonitorWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DarkWebMonitorWizardView : UserControl
    {
        public DarkWebMonitorWizardView()
        {
            InitializeComponent();
        }
    }
}
