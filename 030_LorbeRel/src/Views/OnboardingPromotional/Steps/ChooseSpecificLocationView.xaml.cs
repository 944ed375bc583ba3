using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingPromotional.Steps
{
    /// <summary>
    /// The view of ChooseSpecificLocationViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ChooseSpecificLocationView : UserControl
    {
        public ChooseSpecificLocationView()
        {
            InitializeComponent();
        }
    }
}
