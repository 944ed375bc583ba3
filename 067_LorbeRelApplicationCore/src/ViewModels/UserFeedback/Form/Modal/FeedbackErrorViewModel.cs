/*
 * Error popup for the feedback form. TryAgain publishes an OpenBugReportMessage on the UI thread,
 * passing the method name as a second argument, and does not await it.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class FeedbackErrorViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;

        public FeedbackErrorViewModel(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// Adds nothing to the base activation.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            return base.OnActivateAsync(cancellationToken);
        }

        public void TryAgain()
        {
            _eventFacade.PublishOnUIThreadAsync(new OpenBugReportMessage(), nameof(TryAgain));
        }
    }
}
