using System.Windows.Controls;

namespace LorbeRel.Views.Onboarding
{
    /// <summary>
    /// The view of OnboardingPromotionalViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class OnboardingPromotionalView : UserControl
    {
        public OnboardingPromotionalView()
        {
            InitializeComponent();
        }
    }
}
