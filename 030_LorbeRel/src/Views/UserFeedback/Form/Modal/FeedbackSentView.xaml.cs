using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback.Form.Modal
{
    /// <summary>
    /// The view of FeedbackSentViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FeedbackSentView : UserControl
    {
        public FeedbackSentView()
        {
            InitializeComponent();
        }
    }
}
