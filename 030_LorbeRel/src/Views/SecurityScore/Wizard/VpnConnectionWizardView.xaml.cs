using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Wizard
{
    /// <summary>
    /// The view of VpnConnectionWizardViewModel, VpnConnectionWizardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class VpnConnectionWizardView : UserControl
    {
        public VpnConnectionWizardView()
        {
            InitializeComponent();
        }
    }
}
