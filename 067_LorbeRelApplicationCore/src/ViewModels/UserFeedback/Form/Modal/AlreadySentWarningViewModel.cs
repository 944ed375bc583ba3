/*
 * Feedback modal that needs no input. It always reports itself valid and shows the current user's
 * email, which is read each time the screen activates. Its Close publishes
 * CloseFeedbackModalMessage.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class AlreadySentWarningViewModel : BaseFeedbackScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly CurrentUser _currentUser;

        public AlreadySentWarningViewModel(IEventFacade eventFacade, CurrentUser currentUser) : base(eventFacade)
        {
            _eventFacade = eventFacade;
            _currentUser = currentUser;
        }

        /// <summary>
        /// The getter returns true regardless of the base class's backing field.
        /// </summary>
        public override bool IsValid => true;

        public string Email { get; set; }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Email stays null when no CurrentUser was injected.
            Email = _currentUser?.User().Email;
        }

        public void Close()
        {
            _eventFacade.PublishOnUIThreadAsync(new CloseFeedbackModalMessage());
        }
    }
}
