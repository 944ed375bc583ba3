/*
 * Adds pause, resume and Wi-Fi trust actions for the VPN connection on top of the inherited state
 * handling. A manual pause does three things: it raises a disconnect-intent analytics event,
 * publishes the pause messages, and starts the pause timer with a false flag. The inherited
 * PauseConnectionMessage handler then switches VpnState to Paused. Resume reports the cancelled
 * snooze using the timer's durations, resumes the connection and stops the timer. Trust and
 * untrust mark the view busy and announce a trust change in progress. The base handler clears that
 * once the trust value actually flips.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using LorbeRel.Application.Core.Messages.AutoConnect;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.UiDisconnectIntentNotification;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public class AutoConnectionViewModel : BaseConnectionStateHandler, IAnalyticsReportable,
        IHandle<AutoConnectConnectingPausedMessage>,  IHandle<LogoutClickedMessage>
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly ICurrentNetwork _currentNetwork;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;

        /// <summary>
        /// Separate locks for pause and resume, so two pause requests cannot interleave and neither
        /// can two resume requests; a pause and a resume are not ordered against each other.
        /// </summary>
        private readonly AsyncLock _pauseAsyncLock;
        private readonly AsyncLock _resumeAsyncLock;

        private bool _pausedClicked;
        private bool _resumeClicked;
        private bool _canTrustWifi;

        public AutoConnectionViewModel(
            IEventFacade eventFacade,
            IMessagingBus messagingBus,
            IUiVpnConnection uiVpnConnection,
            ICurrentNetwork currentNetwork,
            CurrentUser currentUser,
            IConnectionPauseTimerService connectionPauseTimerService)
            : base(eventFacade, currentUser)
        {
            _pauseAsyncLock = new AsyncLock();
            _resumeAsyncLock = new AsyncLock();

            _eventFacade = eventFacade;
            _messagingBus = messagingBus;
            _uiVpnConnection = uiVpnConnection;
            _currentNetwork = currentNetwork;
            _connectionPauseTimerService = connectionPauseTimerService;
        }

        [UsedImplicitly]
        public string AnalyticsItemName { get; set; }

        public bool CanTrustWifi
        {
            get => _canTrustWifi;
            set => Set(ref _canTrustWifi, value);
        }

        public async Task Pause(int minutes)
        {
            if (_pausedClicked)
            {
                return;
            }

            // The pause sequence runs under the lock so its messages and timer start stay in one
            // block per call.
            using (await _pauseAsyncLock.LockAsync())
            {
                // The minute count becomes the initial pause length, for example Pause(15) pauses
                // for 15 minutes.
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
                // Reads both the initial duration and the current duration from the timer before
                // TimerStop at the end, so the notification carries the values of the pause being
                // cancelled.
                _messagingBus.RaiseEvent(new UiSnoozeCancelNotification("431nwtg440",
                    _connectionPauseTimerService.GetInitialDuration(), _connectionPauseTimerService.GetDuration()));

                _eventFacade.Publish(new UiConnectionClicked("status_bar", "connect_resume")).SafeIgnore();
                _uiVpnConnection.Resume();

                _connectionPauseTimerService.TimerStop();
            }
        }

        /// <summary>
        /// Order matters: PauseConnectionMessage lets the base handler set VpnState to Paused.
        /// After that, Disconnected and Disconnecting notifications are ignored until a later state
        /// moves it on.
        /// </summary>
        private void PauseConnection(TimeSpan initialDuration)
        {
            SendDisconnectAnalytics().SafeIgnore();
            _eventFacade.PublishOnUIThreadAsync(new PauseConnectionMessage(initialDuration, false));
            _eventFacade.PublishOnUIThreadAsync(new ConnectionPausedTimeSpan(initialDuration));
            // The false flag marks a user pause; the auto-connect pause handler below passes true.
            _connectionPauseTimerService.TimerStart(initialDuration, false);
        }

        private async Task SendDisconnectAnalytics()
        {
            _messagingBus.RaiseEvent(new UiDisconnectIntentNotification(GetAnalyticsKey())).SafeIgnore();
        }

        private string GetAnalyticsKey()
        {
            // Any value other than "sidepanel", null included, selects the second key. Resume
            // always reports with the first key.
            var location = AnalyticsItemName == "sidepanel"
                ? "431nwtg440"
                : "709ihwk863";

            return location;
        }

        public void SetValuesOnPauseOpen()
        {
            // Trusting is offered only for an auto-connectable network that is not trusted yet and
            // not on Ethernet. For example, auto-connectable, untrusted Wi-Fi without Ethernet
            // gives true, while the same network over Ethernet gives false.
            CanTrustWifi = IsNetworkAutoConnectable && !IsWifiTrusted && !_currentNetwork.IsConnectedToEthernet;
        }

        public Task Untrust()
        {
            // The true message makes the base handler set AutoConnectingTrustActionInProgress.
            // That keeps IsBusy true in the OnTrustedNetwork state until an
            // AutoConnectChangedMessage with a changed trust value publishes false.
            IsBusy = true;
            _eventFacade.PublishOnUIThreadAsync(new NetworkTrustStatusChangedMessage(true)).SafeIgnore();
            _eventFacade.PublishAsync(new CurrentWifiUntrustedClicked()).SafeIgnore();

            return Task.CompletedTask;
        }

        public Task TrustCurrentWifi()
        {
            IsBusy = true;
            _eventFacade.PublishOnUIThreadAsync(new NetworkTrustStatusChangedMessage(true)).SafeIgnore();
            _eventFacade.PublishAsync(new CurrentWifiTrustedClicked()).SafeIgnore();

            return Task.CompletedTask;
        }
      
        public Task HandleAsync(AutoConnectConnectingPausedMessage message, CancellationToken cancellationToken)
        {
            // Starts the same pause timer as a user pause, but with the reconnect duration taken
            // from the message and the flag set to true.
            return _connectionPauseTimerService.TimerStart(message.ReconnectDuration, true).SafeDiscard();
        }

        /// <summary>
        /// This class lists IHandle&lt;LogoutClickedMessage&gt; itself. Calls through that
        /// interface therefore map to this method rather than to the base method that runs
        /// ResetOnLogOff.
        /// </summary>
        public Task HandleAsync(LogoutClickedMessage message, CancellationToken cancellationToken)
        {
            _uiVpnConnection.AbortPause(true);
            return Task.CompletedTask;
        }
    }
}
