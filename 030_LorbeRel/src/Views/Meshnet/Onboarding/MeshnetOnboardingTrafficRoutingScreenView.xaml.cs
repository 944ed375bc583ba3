using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// Interaction logic for MeshnetOnboardingTrafficRoutingScreenView.xaml
    /// </summary>
    public partial class MeshnetOnboardingTrafficRoutingScreenView : UserControl
    {
        /// <summary>
        /// The view of MeshnetOnboardingTrafficRoutingScreenViewModel, a page of the Meshnet onboarding; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetOnboardingTrafficRoutingScreenView()
        {
            InitializeComponent();
        }
    }
}
