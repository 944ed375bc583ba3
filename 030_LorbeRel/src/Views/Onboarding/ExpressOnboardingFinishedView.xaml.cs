using System.Windows.Controls;

namespace LorbeRel.Views.Onboarding
{
    /// <summary>
    /// The view of ExpressOnboardingFinishedViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ExpressOnboardingFinishedView : UserControl
    {
        public ExpressOnboardingFinishedView()
        {
            InitializeComponent();
        }
    }
}
