/*
 * Side panel connection controls, built from the status header, pause and auto-connect view
 * models. QuickConnect is debounced through a 500 ms delayed task. Disconnect is serialized by a
 * lock, returns early if the connection already reports Disconnected, and may go through the
 * untrusted-Wi-Fi auto-connect prompt. Cancel and Reconnect also send analytics. The two aliases
 * here resolve to types in LorbeRel.Application.ViewModels.SidePanel.Connection, not to the
 * same-named class in this namespace.
 */
using PauseConnectionViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.PauseConnectionViewModel;
using AutoConnectionViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.AutoConnectionViewModel;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Users;
using LorbeRel.Shared;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.UiDisconnectIntentNotification;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public class QuickConnectViewModel : BaseConnectionStateHandler, IAnalyticsReportable
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;
        private readonly IReconnectionManager _reconnectionManager;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly IAutoConnectManager _autoConnectManager;
        /// <summary>
        /// Debounces quick-connect clicks. Its interval is set to 500 ms in the constructor.
        /// </summary>
        private readonly IDelayedTask _connectWaitTimer;
        private readonly AsyncLock _disconnectLock = new AsyncLock();

        public QuickConnectViewModel(
            ConnectionStatusViewModel connectionStatusHeader,
            PauseConnectionViewModel pauseConnection,
            AutoConnectionViewModel autoConnection,
            IUiVpnConnection uiVpnConnection,
            IMessagingBus messagingBus,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            IEventFacade eventFacade,
            IReconnectionManager reconnectionManager,
            IDelayedTask connectWaitTimer,
            IAutoConnectManager autoConnectManager,
            CurrentUser currentUser)
            : base(eventFacade, currentUser)
        {
            ConnectionStatusHeader = connectionStatusHeader;
            PauseConnection = pauseConnection;
            _uiVpnConnection = uiVpnConnection;
            _messagingBus = messagingBus;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _autoConnectManager = autoConnectManager;
            _eventFacade = eventFacade;
            AutoConnection = autoConnection;
            _reconnectionManager = reconnectionManager;
            _uiVpnConnection = uiVpnConnection;
            _connectWaitTimer = connectWaitTimer;
            _connectWaitTimer.SetInterval(TimeSpan.FromMilliseconds(500));
            // The header in turn conducts the connection icon, so activating this screen activates
            // the whole chain.
            Caliburn.Micro.ScreenExtensions.ConductWith(ConnectionStatusHeader, this);
            IsBusy = false;
        }

        public string AnalyticsItemName { get; set; }
        public AutoConnectionViewModel AutoConnection { get; }

        public ConnectionStatusViewModel ConnectionStatusHeader { get; }

        public PauseConnectionViewModel PauseConnection { get; }

        protected override async Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Auto-connect values are refreshed when the screen first initializes.
            await _autoConnectManager.UpdateAutoConnectValues();
        }

        public async Task Disconnect()
        {
            // Analytics are sent before the lock, so every click is reported, even one that waits
            // or then returns early.
            SendDisconnectAnalytics(true);
            using (await _disconnectLock.LockAsync())
            {
                // Asks the connection for its current state instead of relying on the base class's
                // VpnState.
                var state = await _uiVpnConnection.State();
                if (state.State == LorbeRel.Core.Models.Vpn.VpnState.Disconnected)
                {
                    return;
                }

                // Meshnet connections skip the prompt through short-circuit evaluation. Otherwise
                // the prompt is shown, and disconnecting happens only when it returns false.
                if ((VpnState == ConnectionState.MeshnetConnected) || !await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
                {
                    await _uiVpnConnection.Disconnect();
                }
            }
        }

        public Task QuickConnect()
        {
            // Clicks made while an earlier delay is still running are dropped. For example, clicks
            // at 0 ms and 200 ms produce a single QuickConnectAsync about 500 ms after the first.
            if (_connectWaitTimer.Running())
            {
                return Task.CompletedTask;
            }

            _connectWaitTimer.Delay(QuickConnectAfterDelay);
            return Task.CompletedTask;
        }

        private async Task QuickConnectAfterDelay()
        {
            await _uiVpnConnection.QuickConnectAsync(AnalyticsItemName);
        }

        public async Task Cancel()
        {
            // Uses the same prompt as Disconnect. A true result stops here, without analytics or
            // disconnecting.
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            _messagingBus.RaiseEvent(new UiConnectCancelClickNotification(GetAnalyticsKey()));
            _uiVpnConnection.Disconnect();
        }

        public async Task Reconnect()
        {
            // Reports only the disconnect intent, because the default false skips the button-click
            // event.
            SendDisconnectAnalytics();
            await _reconnectionManager.ReconnectToPreviousServer("dummy");
        }

        private Task SendDisconnectAnalytics(bool fromDisconnectButton = false)
        {
            _messagingBus.RaiseEvent(
                new UiDisconnectIntentNotification(
                    GetAnalyticsKey()));
            // Only Disconnect passes true, which adds the UiConnectionClicked event.
            if (fromDisconnectButton)
            {
                _eventFacade.Publish(new UiConnectionClicked(AnalyticsItemName, "disconnect")).SafeIgnore();
            }

            return Task.CompletedTask;
        }

        private string GetAnalyticsKey()
        {
            // Uses the same key rule as PauseConnectionViewModel: only "sidepanel" selects the
            // first key.
            return AnalyticsItemName == "sidepanel"
                ? "431nwtg440"
                : "709ihwk863";
        }
    }
}
