/*
 * Screen shown when the membership has expired. Activation reports on the messaging bus that the
 * popup was shown, and the screen's display name is set to empty after base initialization.
 * ExtendSubscription reports a renew choice, starts closing the screen and publishes the message
 * that opens the subscribing flow.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Messages.Payments;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Application.Core.Services.Application;

namespace LorbeRel.Application.Core.ViewModels.Expiration
{
    public class ExpiredMembershipViewModel : AppScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;

        public ExpiredMembershipViewModel(IEventFacade eventFacade,
            IMessagingBus messagingBus)
        {
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _messagingBus.RaiseEvent(new ExpiredAccountPopupNotification());
            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // Set after base initialization, so the empty name replaces any name the base set.
            DisplayName = "";
        }

        public void ExtendSubscription()
        {
            _messagingBus.RaiseEvent(new ExpiredAccountRenewNotification());
            // The close is not awaited, so the subscribing flow message may be published before
            // closing has finished.
            TryCloseAsync();
            _eventFacade.Publish(new ShowSubscribingFlowMessage());
        }
    }
}
