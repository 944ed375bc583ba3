using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// The view of MeshnetOnboardingScreenContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetOnboardingScreenContainerView : UserControl
    {
        public MeshnetOnboardingScreenContainerView()
        {
            InitializeComponent();
        }
    }
}
