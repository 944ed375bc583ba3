using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Onboarding
{
    /// <summary>
    /// The view of MeshnetOnboardingDevicesExplanationScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetOnboardingDevicesExplanationScreenView : UserControl
    {
        public MeshnetOnboardingDevicesExplanationScreenView()
        {
            InitializeComponent();
        }
    }
}
