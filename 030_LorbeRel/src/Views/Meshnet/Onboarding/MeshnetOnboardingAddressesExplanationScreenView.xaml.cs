using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// Interaction logic for MeshnetOnboardingAddressesExplanationScreenView.xaml
    /// </summary>
    public partial class MeshnetOnboardingAddressesExplanationScreenView : UserControl
    {
        /// <summary>
        /// The view of MeshnetOnboardingAddressesExplanationScreenViewModel, a page of the Meshnet onboarding; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetOnboardingAddressesExplanationScreenView()
        {
            InitializeComponent();
        }
    }
}
