using System.Windows.Controls;

namespace LorbeRel.Views.Onboarding
{
    /// <summary>
    /// The view of ExpressOnboardingViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ExpressOnboardingView : UserControl
    {
        public ExpressOnboardingView()
        {
            InitializeComponent();
        }
    }
}
