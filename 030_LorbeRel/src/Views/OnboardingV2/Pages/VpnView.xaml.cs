using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingV2.Pages
{
    /// <summary>
    /// The view of VpnViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class VpnView : UserControl
    {
        public VpnView()
        {
            InitializeComponent();
        }
    }
}
