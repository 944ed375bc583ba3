/*
 * Caliburn.Micro screen that hosts the feedback modal view model as its active item; Set raises
 * change notification, so a bound view follows replacements.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class FeedbackModalContainerViewModel : Screen
    {
        private object _activeItem;

        public FeedbackModalContainerViewModel(FeedbackModalViewModel feedbackModalViewModel)
        {
            ActiveItem = feedbackModalViewModel;
        }

        public object ActiveItem
        {
            get { return _activeItem; }
            set { Set(ref _activeItem, value); }
        }
    }
}
