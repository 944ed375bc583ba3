/*
 * Backs the side-panel auto-connect controls: it pauses the VPN connection for a chosen number of
 * minutes, resumes it, and marks the current Wi-Fi as trusted or untrusted. A pause fires
 * analytics and a disconnect-intent notification, starts the pause through the pause service, then
 * starts the pause timer with the same duration. A resume stops the timer after resuming. The
 * trust actions publish messages on the event facade rather than changing state here, and a logout
 * aborts any pause in progress.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Shared;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;

namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    /// <summary>
    /// Reads IsNetworkAutoConnectable and IsWifiTrusted and sets IsBusy, all taken from the base
    /// connection-state handler.
    /// </summary>
    public class AutoConnectionViewModel : BaseConnectionStateHandler, IAnalyticsReportable
    {
        private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
        private readonly IEventFacade _eventFacade;

        private readonly IMessagingBus _messagingBus;
        private readonly ICurrentNetwork _currentNetwork;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;
        /// <summary>
        /// Pause and resume each have their own lock, so two pauses queue behind each other but a
        /// pause never waits on a resume.
        /// </summary>
        private readonly AsyncLock _pauseAsyncLock = new();
        private readonly AsyncLock _resumeAsyncLock = new();
        /// <summary>
        /// Checked first in Pause and Resume; when true, the call returns without taking the lock
        /// or doing anything.
        /// </summary>
        private bool _pausedClicked;
        private bool _resumeClicked;
        private string? _analyticsItemName;
        private bool _canTrustWifi;

        public AutoConnectionViewModel(
            IEventFacade eventFacade,
            IMessagingBus messagingBus,
            IVpnConnectionPauseService vpnConnectionPauseService,
            ICurrentNetwork currentNetwork,
            ICurrentUser currentUser,
            IVpnConnectionStateService vpnConnectionStateService,
            IConnectionPauseTimerService connectionPauseTimerService)
            : base(eventFacade, currentUser, vpnConnectionStateService)
        {
            _messagingBus = messagingBus;
            _vpnConnectionPauseService = vpnConnectionPauseService;
            _currentNetwork = currentNetwork;
            _connectionPauseTimerService = connectionPauseTimerService;
            _eventFacade = eventFacade;
        }

        public string? AnalyticsItemName
        {
            get => _analyticsItemName;
            set
            {
                // Ordinal comparison means only a real change of text raises a property change.
                if (string.Equals(_analyticsItemName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _analyticsItemName = value;
                NotifyOfPropertyChange();
            }
        }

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
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The minutes become one TimeSpan that both the pause service and the timer receive, so 15
        /// gives a 15-minute pause and a 15-minute countdown.
        /// </summary>
        public async Task Pause(int minutes)
        {
            if (_pausedClicked)
            {
                return;
            }

            // PauseConnection is synchronous and discards its tasks, so the lock covers only
            // starting the pause, not its completion.
            using (await _pauseAsyncLock.LockAsync())
            {
                PauseConnection(TimeSpan.FromMinutes(minutes));
            }
        }

        public async Task Resume()
        {
            if (_resumeClicked)
            {
                return;
            }

            using (await _resumeAsyncLock.LockAsync())
            {
                // The analytics task is discarded, so resuming never waits on or fails because of
                // publishing.
                _ = _eventFacade.PublishAsync(new UiConnectionClicked(AnalyticsItemName, "connect_resume")).SafeIgnore();
                // The connection is resumed before the timer is stopped, and the timer stop is not
                // awaited.
                _vpnConnectionPauseService.Resume();
                _ = _connectionPauseTimerService.TimerStop()
                    .SafeIgnore();
            }
        }

        private void PauseConnection(TimeSpan initialDuration)
        {
            // None of the three tasks is awaited, so the timer starts right after they are
            // launched, whether or not they succeed.
            _ = SendPauseConnectionAnalytics(initialDuration)
                .SafeIgnore();

            _ = SendDisconnectAnalytics()
                .SafeIgnore();

            _ = _vpnConnectionPauseService.Pause(initialDuration, false)
                .SafeIgnore();

            // The timer gets the same duration as the pause service.
            _connectionPauseTimerService.TimerStart(initialDuration);
        }

        private Task SendPauseConnectionAnalytics(TimeSpan time)
        {
            // Minutes are formatted with the invariant culture, so 90 minutes is sent as "90" and
            // half a minute as "0.5", never "0,5".
            _ = _eventFacade.PublishAsync(
                new AnalyticsEvent(UIAnalyticItemType.Button, "Snooze", AnalyticsItemName, time.TotalMinutes.ToString(CultureInfo.InvariantCulture)))
                .SafeIgnore();
            return Task.CompletedTask;
        }

        private async Task SendDisconnectAnalytics()
        {
            _ = _messagingBus.RaiseEvent(new UiDisconnectIntentNotification())
                .SafeIgnore();
        }

        public void SetValuesOnPauseOpen()
        {
            // True only when the network can auto-connect, the Wi-Fi is not already trusted and
            // there is no Ethernet connection; on Ethernet it is false whatever the other two
            // give.
            CanTrustWifi = IsNetworkAutoConnectable && !IsWifiTrusted && !_currentNetwork.IsConnectedToEthernet;
        }

        public async Task Untrust()
        {
            // IsBusy is set here and not cleared in this method.
            IsBusy = true;
            _ = _eventFacade.PublishAsync(new NetworkTrustStatusChangedMessage(true)).SafeIgnore();
            _ = _eventFacade.PublishAsync(new CurrentWifiUntrustedClicked()).SafeIgnore();
        }

        public Task TrustCurrentWifi()
        {
            IsBusy = true;
            _ = _eventFacade.PublishAsync(new NetworkTrustStatusChangedMessage(true)).SafeIgnore();
            _ = _eventFacade.PublishAsync(new CurrentWifiTrustedClicked()).SafeIgnore();
            // The trust analytics event carries no value, unlike the snooze event, which carries
            // its minutes.
            _ = _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "trust_wifi", AnalyticsItemName, null))
                .SafeIgnore();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The base handling runs and is awaited first; aborting the pause afterwards is started
        /// but not awaited.
        /// </summary>
        public override async Task Handle(LogoutTriggered message, CancellationToken cancellationToken)
        {
            await base.Handle(message, cancellationToken);
            _ = _vpnConnectionPauseService.AbortPause().SafeIgnore();
        }
    }
}
