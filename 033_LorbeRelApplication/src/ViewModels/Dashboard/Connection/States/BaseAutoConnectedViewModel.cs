/*
 * Provides the connected-state base for auto-connected sessions and adds the option to mark the
 * current Wi-Fi as trusted. Network state comes in through SetNetworkState and is cached.
 * CanTrustWifi is derived from that cache plus the live ethernet check on each refresh, and
 * RefreshCanTrustWifi can run alone when only the ethernet state may have changed.
 * TrustCurrentWifi publishes the trust change, the click message and an analytics tap through the
 * shared event facade.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Ip;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public abstract class BaseAutoConnectedViewModel : BaseConnectedViewModel
    {
        private readonly ICurrentNetwork _currentNetwork;
        /// <summary>
        /// Cached from the last SetNetworkState call. Both stay false until it runs, which keeps
        /// CanTrustWifi false.
        /// </summary>
        private bool _isWifiTrusted;
        private bool _isNetworkAutoConnectable;

        private bool _canTrustWifi;
        public bool CanTrustWifi
        {
            get => _canTrustWifi;
            set
            {
                if (_canTrustWifi == value)
                {
                    return;
                }

                _canTrustWifi = value;
                NotifyOfPropertyChange(nameof(CanTrustWifi));
            }
        }

        protected BaseAutoConnectedViewModel(
            IVpnConnectionPauseService vpnConnectionPauseService,
            IVpnConnectionController vpnConnectionController,
            IEventFacade eventFacade,
            IConnectionPauseTimerService connectionPauseTimerService,
            IMessagingBus messagingBus,
            ICurrentNetwork currentNetwork,
            IIPAndIspInfo ipAndIspInfo)
            : base(vpnConnectionPauseService,
                vpnConnectionController,
                eventFacade,
                connectionPauseTimerService,
                messagingBus,
                ipAndIspInfo)
        {
            _currentNetwork = currentNetwork;
        }

        /// <summary>
        /// The two flags are stored before the refresh because RefreshCanTrustWifi reads only the
        /// cached fields.
        /// </summary>
        public void SetNetworkState(bool isAutoConnectable, bool isWifiTrusted)
        {
            _isNetworkAutoConnectable = isAutoConnectable;
            _isWifiTrusted = isWifiTrusted;
            RefreshCanTrustWifi();
        }

        public void RefreshCanTrustWifi()
        {
            // Example: auto-connectable, not on ethernet and not yet trusted gives true. Being on
            // ethernet or already trusted gives false.
            CanTrustWifi = _isNetworkAutoConnectable && !_currentNetwork.IsConnectedToEthernet && !_isWifiTrusted;
        }

        public async Task TrustCurrentWifi()
        {
            // Only the CurrentWifiTrustedClicked publish is awaited. The trust-status message and
            // the analytics tap are started without awaiting, so they do not delay the method's
            // completion.
            EventFacade.PublishAsync(new NetworkTrustStatusChangedMessage(true)).SafeIgnore();
            await EventFacade.PublishAsync(new global::LorbeRel.Core.Messages.AutoConnect.CurrentWifiTrustedClicked());
            EventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Tap, "trust_wifi", "dashboard_screen")).SafeIgnore();
        }
    }
}
