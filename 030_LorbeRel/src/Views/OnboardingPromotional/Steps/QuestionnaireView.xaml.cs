using System.Windows.Controls;

namespace LorbeRel.Views.OnboardingPromotional.Steps
{
    /// <summary>
    /// The view of QuestionnaireViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class QuestionnaireView : UserControl
    {
        public QuestionnaireView()
        {
            InitializeComponent();
        }
    }
}
