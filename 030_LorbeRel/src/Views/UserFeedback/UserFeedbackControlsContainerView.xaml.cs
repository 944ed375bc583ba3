using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback
{
    /// <summary>
    /// The view of UserFeedbackControlsContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class UserFeedbackControlsContainerView : UserControl
    {
        public UserFeedbackControlsContainerView()
        {
            InitializeComponent();
        }
    }
}
