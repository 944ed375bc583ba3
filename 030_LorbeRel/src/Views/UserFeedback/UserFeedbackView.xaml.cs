using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback
{
    /// <summary>
    /// The view of UserFeedbackViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class UserFeedbackView : UserControl
    {
        public UserFeedbackView()
        {
            InitializeComponent();
        }
    }
}
