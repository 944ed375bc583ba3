/*
 * Shows the confirmation screen after feedback is sent. The screen is always valid and fills Email
 * from the current user when it activates. Its Close publishes a CloseFeedbackModalMessage, and
 * the hosting modal handles that message by closing itself.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class FeedbackSentViewModel : BaseFeedbackScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly CurrentUser _currentUser;

        public FeedbackSentViewModel(IEventFacade eventFacade, CurrentUser currentUser) : base(eventFacade)
        {
            _eventFacade = eventFacade;
            _currentUser = currentUser;
        }

        public override bool IsValid => true;
        public string Email { get; set; }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Email is set after the base activation finishes; when _currentUser is null the
            // null-conditional leaves Email null.
            Email = _currentUser?.User().Email;
        }

        public void Close()
        {
            // The returned task is not awaited; the actual close happens in the modal's handler
            // for this message.
            _eventFacade.PublishOnUIThreadAsync(new CloseFeedbackModalMessage());
        }
    }
}
