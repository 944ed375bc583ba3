using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Messages.Payments;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Application.Core.Services.Application;

namespace LorbeRel.Application.Core.ViewModels.Expiration
{
    /// <summary>
    /// Full popup for a lapsed subscription; unlike the tray notice it does not ask for the shell
    /// to be shown.
    /// </summary>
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

        protected override void OnActivate()
        {
            _messagingBus.RaiseEvent(new ExpiredAccountPopupNotification());
            base.OnActivate();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Cleared after base initialization, which could otherwise leave a window title set.
            DisplayName = "";
        }

        public void ExtendSubscription()
        {
            _messagingBus.RaiseEvent(new ExpiredAccountRenewNotification());
            // The popup closes before the subscribing flow is requested, so the flow does not open
            // over it.
            TryClose();
            _eventFacade.Publish(new ShowSubscribingFlowMessage());
        }
    }
}
