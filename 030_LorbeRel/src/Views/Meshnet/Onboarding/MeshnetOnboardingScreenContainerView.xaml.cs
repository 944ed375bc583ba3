using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// Interaction logic for MeshnetOnboardingScreenContainerView.xaml
    /// </summary>
    public partial class MeshnetOnboardingScreenContainerView : UserControl
    {
        /// <summary>
        /// The view of MeshnetOnboardingScreenContainerViewModel (the Meshnet onboarding popup); bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetOnboardingScreenContainerView()
        {
            InitializeComponent();
        }
    }
}
