/*
 * Abstract base for feedback modal screens. It adds an IsValid flag on top of theme tracking and
 * announces every change of that flag through the event facade.
 */
using LorbeRel.Application.Core.ViewModels;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public abstract class BaseFeedbackScreen : ThemeAwareScreen
    {
        private readonly IEventFacade _eventFacade;
        private bool _isValid;

        public BaseFeedbackScreen(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public virtual bool IsValid
        {
            get => _isValid;
            set
            {
                // Set returns true only when the value actually changes. IsValidChangedMessage is
                // therefore published once per transition, not on every assignment.
                if (Set(ref _isValid, value))
                {
                    _eventFacade.PublishOnUIThreadAsync(new IsValidChangedMessage());
                }
            }
        }
    }
}
