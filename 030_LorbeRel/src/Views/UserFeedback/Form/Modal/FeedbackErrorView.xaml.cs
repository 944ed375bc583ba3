using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback.Form.Modal
{
    /// <summary>
    /// The view of FeedbackErrorViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FeedbackErrorView : UserControl
    {
        public FeedbackErrorView()
        {
            InitializeComponent();
        }
    }
}
