using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of FileProtectionWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileProtectionWizardView : UserControl
    {
        public FileProtectionWizardView()
        {
            InitializeComponent();
        }
    }
}
