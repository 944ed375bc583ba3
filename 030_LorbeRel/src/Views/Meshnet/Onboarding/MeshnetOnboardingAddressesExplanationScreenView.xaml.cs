using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// The view of MeshnetOnboardingAddressesExplanationScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetOnboardingAddressesExplanationScreenView : UserControl
    {
        public MeshnetOnboardingAddressesExplanationScreenView()
        {
            InitializeComponent();
        }
    }
}
