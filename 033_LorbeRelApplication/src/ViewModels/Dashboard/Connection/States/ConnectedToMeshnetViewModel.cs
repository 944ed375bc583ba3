/*
 * Represents the connected state for a meshnet connection. It inherits the reconnect, pause and
 * disconnect commands and adds only the DeviceName shown on the dashboard. DeviceName starts as
 * "Unknown" until WithServer replaces it, and WithServer returns the same instance for chaining.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Notifications.Ip;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using MessageStatus = LorbeRel.Core.Messages.Status;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public class ConnectedToMeshnetViewModel : BaseConnectedViewModel
    {
        private string _deviceName;
        public string DeviceName
        {
            get => _deviceName;
            private set
            {
                // Ordinal comparison, so only an exact text change raises the DeviceName
                // notification.
                if (string.Equals(_deviceName, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _deviceName = value;
                NotifyOfPropertyChange(nameof(DeviceName));
            }
        }

        public ConnectedToMeshnetViewModel(
            IVpnConnectionPauseService vpnConnectionPauseService,
            IVpnConnectionController vpnConnectionController,
            IEventFacade eventFacade,
            IConnectionPauseTimerService connectionPauseTimerService,
            IMessagingBus messagingBus,
            IIPAndIspInfo ipAndIspInfo) : 
            base(vpnConnectionPauseService,
                vpnConnectionController,
                eventFacade,
                connectionPauseTimerService,
                messagingBus,
                ipAndIspInfo)
        {
            // Placeholder shown until WithServer supplies a name.
            DeviceName = "Unknown";
        }

        /// <summary>
        /// Internal, so only code in this assembly can set the name. The server name passed in
        /// becomes DeviceName, and passing the current name again raises no notification.
        /// </summary>
        internal ConnectedToMeshnetViewModel WithServer(string serverName)
        {
            DeviceName = serverName;
            return this;
        }
    }
}
