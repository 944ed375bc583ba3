using System.Windows.Controls;

namespace LorbeRel.Views.LeapOnboarding.Steps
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
