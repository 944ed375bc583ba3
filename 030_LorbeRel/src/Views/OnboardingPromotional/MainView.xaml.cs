using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingPromotional
{
    /// <summary>
    /// The view of OnboardingPromotional.MainViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
