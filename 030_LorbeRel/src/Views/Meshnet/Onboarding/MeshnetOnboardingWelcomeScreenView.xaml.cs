using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// The view of MeshnetOnboardingWelcomeScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetOnboardingWelcomeScreenView : UserControl
    {
        public MeshnetOnboardingWelcomeScreenView()
        {
            InitializeComponent();
        }
    }
}
