using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// Interaction logic for MeshnetOnboardingDevicesExplanationScreenView.xaml
    /// </summary>
    public partial class MeshnetOnboardingDevicesExplanationScreenView : UserControl
    {
        /// <summary>
        /// The view of MeshnetOnboardingDevicesExplanationScreenViewModel, a page of the Meshnet onboarding; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetOnboardingDevicesExplanationScreenView()
        {
            InitializeComponent();
        }
    }
}
