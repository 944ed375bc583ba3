using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of WebProtectionWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class WebProtectionWizardView : UserControl
    {
        public WebProtectionWizardView()
        {
            InitializeComponent();
        }
    }
}
