/*
 * Container screen whose ActiveItem starts as the feedback button and raises a change notification
 * when set, so a bound view can swap its content.
 */
using LorbeRel.Application.Core.ViewModels.UserFeedback.Form;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback
{
    public class UserFeedbackControlsContainerViewModel : Screen
    {
        private object _activeItem;

        public UserFeedbackControlsContainerViewModel(FeedbackButtonViewModel feedbackButtonViewModel)
        {
            ActiveItem = feedbackButtonViewModel;
        }

        public object ActiveItem
        {
            get => _activeItem;
            set => Set(ref _activeItem, value);
        }
    }
}
