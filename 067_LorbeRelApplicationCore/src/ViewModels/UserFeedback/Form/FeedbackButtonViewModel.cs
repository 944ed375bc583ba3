/*
 * Conducts at most one feedback popup at a time. A click closes any current popup, opens a fresh
 * FeedbackPopupViewModel that shares this object's event facade and help-desk service, and then
 * reports an analytics event. The conductor also handles CloseFeedbackPopupMessage, which the
 * popup publishes from its Close, by closing the active item so it leaves the collection. Dispose
 * unsubscribes the conductor from the event facade.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form
{
    public class FeedbackButtonViewModel : Conductor<FeedbackPopupViewModel>.Collection.OneActive, IHandle<CloseFeedbackPopupMessage>, IDisposable
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IEventFacade _eventFacade;
        private readonly IHelpDeskService _helpDeskService;
        private readonly IAnalyticsClient _analyticsClient;

        public FeedbackButtonViewModel(IEventFacade eventFacade, IHelpDeskService helpDeskService, IAnalyticsClient analyticsClient)
        {
            _eventFacade = eventFacade;
            _eventFacade?.Subscribe(this);
            _helpDeskService = helpDeskService;
            _analyticsClient = analyticsClient;
        }

        public async Task HandleAsync(CloseFeedbackPopupMessage message, CancellationToken cancellationToken = new CancellationToken())
        {
            // Passing true closes the popup rather than only deactivating it, so it is removed
            // from Items.
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
        }

        public void Dispose()
        {
            _eventFacade.Unsubscribe(this);
        }

        public async Task OnClick(object target, object displayLocation)
        {
            _log.Info("Feedback button clicked");
            // OneActive activation alone would deactivate the old popup but keep it in Items, so
            // it is closed explicitly first.
            await DeactivateItemAsync(ActiveItem, true);
            await ActivateItemAsync(new FeedbackPopupViewModel(target, _eventFacade, _helpDeskService));
            // The analytics event is sent only after the new popup has been activated.
            _analyticsClient.TriggerEvent(new AnalyticsParameters("667jnv749", string.Empty));
        }
    }
}
