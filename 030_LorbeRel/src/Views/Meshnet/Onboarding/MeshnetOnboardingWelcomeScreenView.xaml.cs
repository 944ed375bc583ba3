using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// Interaction logic for MeshnetOnboardingWelcomeScreenView.xaml
    /// </summary>
    public partial class MeshnetOnboardingWelcomeScreenView : UserControl
    {
        /// <summary>
        /// The view of MeshnetOnboardingWelcomeScreenViewModel, a page of the Meshnet onboarding; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetOnboardingWelcomeScreenView()
        {
            InitializeComponent();
        }
    }
}
