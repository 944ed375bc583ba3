/*
 * Provides the base for connecting states. Its one command, Cancel, publishes the dashboard cancel
 * click and a CancelConnection message, then asks the connection controller to disconnect. The two
 * steps are exposed separately so an overriding Cancel can put a check between them.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public abstract class BaseConnectingViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionController _vpnConnectionController;

        protected BaseConnectingViewModel(IEventFacade eventFacade, IVpnConnectionController vpnConnectionController)
        {
            _eventFacade = eventFacade;
            _vpnConnectionController = vpnConnectionController;
        }

        public virtual async Task Cancel()
        {
            NotifyOfCancelClick();
            await InitiateCancel();
        }

        protected void NotifyOfCancelClick()
        {
            _eventFacade.PublishAsync(new DashboardsCancelClicked()).SafeIgnore();
            // Both publishes are started without awaiting, so the disconnect request that follows
            // is not held back by them.
            _eventFacade.PublishAsync(new CancelConnection()).SafeIgnore();
        }

        protected Task InitiateCancel()
        {
            // Disconnecting is recorded as the analytics origin, which marks this stop as a cancel
            // during connection rather than a disconnect from the connected state.
            return _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.Disconnecting, AnalyticsItemName = "dashboard_screen"
            });
        }

    }
}
