using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback.Form
{
    /// <summary>
    /// The view of FeedbackButtonViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FeedbackButtonView : UserControl
    {
        public FeedbackButtonView()
        {
            InitializeComponent();
        }
    }
}
