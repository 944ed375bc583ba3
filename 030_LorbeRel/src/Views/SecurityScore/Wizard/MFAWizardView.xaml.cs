using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of MFAWizardViewModel, MFAWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MFAWizardView : UserControl
    {
        public MFAWizardView()
        {
            InitializeComponent();
        }
    }
}
