using System.Windows.Controls;

namespace LorbeRel.Views.OldOnboarding
{
    /// <summary>
    /// The view of OldExpressOnboardingViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class OldExpressOnboardingView : UserControl
    {
        public OldExpressOnboardingView()
        {
            InitializeComponent();
        }
    }
}
