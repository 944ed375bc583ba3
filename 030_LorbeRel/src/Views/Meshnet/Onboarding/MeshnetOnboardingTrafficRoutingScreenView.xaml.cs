using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// The view of MeshnetOnboardingTrafficRoutingScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetOnboardingTrafficRoutingScreenView : UserControl
    {
        public MeshnetOnboardingTrafficRoutingScreenView()
        {
            InitializeComponent();
        }
    }
}
