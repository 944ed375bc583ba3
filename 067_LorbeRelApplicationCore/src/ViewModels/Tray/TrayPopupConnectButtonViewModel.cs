/*
 * Backs the tray's single connect button, whose action depends on the last VPN state received
 * through VpnConnectionStatusChanged. Logged-out users are sent to the main window. In the
 * Connecting, Reconnecting or Connected state, a click may first show the untrusted Wi-Fi
 * auto-connect message. It then raises a cancel or disconnect-intent notification and disconnects.
 * In any other state it starts a quick connect tagged with the tray origin.
 */
using Caliburn.Micro;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System.Threading.Tasks;
using LorbeRel.EventFacade.Infrastructure;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.UiDisconnectIntentNotification;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class TrayPopupConnectButtonViewModel : Screen, IEventHandler<VpnConnectionStatusChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly CurrentUser _currentUser;
        private VpnState _vpnState;
        private readonly IMessagingBus _messagingBus;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

        public TrayPopupConnectButtonViewModel(
            IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection,
            CurrentUser currentUser,
            IMessagingBus messagingBus,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes)
        {
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _currentUser = currentUser;
            _messagingBus = messagingBus;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
        }

        public VpnState VpnState
        {
            get => _vpnState;
            set => Set(ref _vpnState, value);
        }

        public async Task Handle(VpnConnectionStatusChanged notification, System.Threading.CancellationToken token)
        {
            // Only the state is stored; the next click acts on it.
            VpnState = notification.State;
        }

        public async Task Connect()
        {
            if(!_currentUser.User().IsLoggedIn())
            {
                await _eventFacade.PublishOnUIThreadAsync(new ShowShellMessage());
                return;
            }

            // VpnState is read again after the dialog awaits to choose between disconnect and
            // quick connect. A state change while a dialog is open therefore decides the final
            // call.
            switch (VpnState)
            {
                case VpnState.Connecting:
                case VpnState.Reconnecting:
                    // A true answer from the untrusted Wi-Fi message ends the click with no
                    // disconnect.
                    if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
                    {
                        return;
                    }
                    // A pending connection raises a cancel-click notification; the event task is
                    // not awaited.
                    _messagingBus.RaiseEvent(new UiConnectCancelClickNotification("152oxwe93")).SafeIgnore();
                    break;
                case VpnState.Connected:
                    if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
                    {
                        return;
                    }
                    // An established connection instead raises a disconnect intent and a tray
                    // disconnect click event.
                    _messagingBus.RaiseEvent(new UiDisconnectIntentNotification("152oxwe93")).SafeIgnore();
                    _eventFacade.Publish(new UiConnectionClicked("tray", "disconnect")).SafeIgnore();
                    break;
            }

            // Connecting, Reconnecting and Connected disconnect. Every other state
            // starts a quick connect.
            await (VpnState == VpnState.Connecting || VpnState == VpnState.Reconnecting || VpnState == VpnState.Connected ? _uiVpnConnection.Disconnect() : _uiVpnConnection.QuickConnectAsync("tray"));
        }
    }
}
