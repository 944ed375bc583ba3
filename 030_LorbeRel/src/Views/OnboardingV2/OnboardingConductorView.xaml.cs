using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingV2
{
    /// <summary>
    /// The view of OnboardingConductorViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class OnboardingConductorView : UserControl
    {
        public OnboardingConductorView()
        {
            InitializeComponent();
        }
    }
}
