using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingV2.Pages
{
    /// <summary>
    /// The view of MeshnetOnboardingViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetOnboardingView : UserControl
    {
        public MeshnetOnboardingView()
        {
            InitializeComponent();
        }
    }
}
