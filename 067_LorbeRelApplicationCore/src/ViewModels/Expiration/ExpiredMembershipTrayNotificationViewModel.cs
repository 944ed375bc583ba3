/*
 * Tray popup shown when the membership has expired. On activation it reports on the messaging bus
 * that the tray notice was shown. ExtendSubscription reports a renew choice, publishes messages
 * that open the subscribing flow and the shell, and then closes the popup.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Messages.Payments;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Notifications.Popups;

namespace LorbeRel.Application.Core.ViewModels.Expiration
{
    public class ExpiredMembershipTrayNotificationViewModel : TrayPopupViewModelBase
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;

        public ExpiredMembershipTrayNotificationViewModel(IEventFacade eventFacade,
            IMessagingBus messagingBus)
        {
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;
        }

        public void ExtendSubscription()
        {
            // The renew notification goes to the messaging bus, while the UI messages below go
            // through the event facade.
            _messagingBus.RaiseEvent(new ExpiredAccountRenewNotification());
            _eventFacade.Publish(new ShowSubscribingFlowMessage());
            _eventFacade.Publish(new ShowShellMessage());
            // Close comes from TrayPopupViewModelBase and runs only after both show messages are
            // published.
            Close();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _messagingBus.RaiseEvent(new ExpiredAccountTrayNotification());
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
