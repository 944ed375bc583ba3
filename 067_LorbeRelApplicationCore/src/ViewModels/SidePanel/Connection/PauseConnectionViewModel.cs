/*
 * Backs the pause and resume controls. Pause starts the pause timer, sends analytics, and then
 * publishes a PauseConnectionMessage followed by a ConnectionPausedTimeSpan on the UI thread; the
 * message handler performs the actual pause. Resume reports analytics, resumes the connection and
 * stops the timer. A logout message aborts any pause. Each command pairs a clicked flag with its
 * own AsyncLock to drop repeated clicks.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Users;
using LorbeRel.Shared;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.UiDisconnectIntentNotification;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public class PauseConnectionViewModel :
        BaseConnectionStateHandler, IAnalyticsReportable,
        Caliburn.Micro.IHandle<LogoutClickedMessage>

    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;

        /// <summary>
        /// Pause and resume use separate locks, so one never waits on the other.
        /// </summary>
        private readonly AsyncLock _pauseAsyncLock = new AsyncLock();
        private readonly AsyncLock _resumeAsyncLock = new AsyncLock();

        private bool _pausedClicked;
        private bool _resumeClicked;

        public PauseConnectionViewModel(
            IEventFacade eventFacade,
            IMessagingBus messagingBus,
            IUiVpnConnection uiVpnConnection,
            CurrentUser currentUser,
            IConnectionPauseTimerService connectionPauseTimerService)
            : base(eventFacade, currentUser)
        {
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;
            _uiVpnConnection = uiVpnConnection;
            _connectionPauseTimerService = connectionPauseTimerService;
        }

        public string AnalyticsItemName { get; set; }

        public async Task Pause(int minutes)
        {
            // The flag is checked before the lock, so a click arriving while a pause is in flight
            // returns at once instead of queuing.
            if (_pausedClicked)
            {
                return;
            }

            using (await _pauseAsyncLock.LockAsync())
            {
                _pausedClicked = true;
                // Minutes become a TimeSpan; for example, 15 becomes 00:15:00.
                await PauseConnection(TimeSpan.FromMinutes(minutes));
                _pausedClicked = false;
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
                _resumeClicked = true;
                // Analytics must run before TimerStop, because they read the timer's initial and
                // remaining durations.
                SendResumeAnalytics();
                _uiVpnConnection.Resume();
                _connectionPauseTimerService.TimerStop();
                _resumeClicked = false;
            }
        }

        private async Task PauseConnection(TimeSpan time)
        {
            SendPauseConnectionAnalytics(time);
            // The timer starts before either message is published. False is passed both here and
            // as the message's reconnect flag.
            _connectionPauseTimerService.TimerStart(time, false);
            SendDisconnectAnalytics().SafeIgnore();
            // PauseConnectionMessageHandler turns this into IUiVpnConnection.Pause. The next
            // message gives ConnectionStatusViewModel its first countdown value.
            await _eventFacade.PublishOnUIThreadAsync(
                new PauseConnectionMessage(time, false),
                nameof(PauseConnection));
            await _eventFacade.PublishOnUIThreadAsync(
                new ConnectionPausedTimeSpan(time),
                nameof(PauseConnection));
        }

        private Task SendPauseConnectionAnalytics(TimeSpan time)
        {
            // Two events are raised: one keyed by panel location, and one carrying the item name
            // with the pause length.
            _messagingBus.RaiseEvent(new UiSnoozeIntentNotification(GetAnalyticsKey(), time)).SafeIgnore();
            _messagingBus.RaiseEvent(new UiSnoozePressedNotification(AnalyticsItemName, time)).SafeIgnore();
            return Task.CompletedTask;
        }

        private Task SendResumeAnalytics()
        {
            _eventFacade.Publish(new UiConnectionClicked(AnalyticsItemName, "connect_resume")).SafeIgnore();
            // Reports both the initial pause length and the duration the timer still holds.
            _messagingBus.RaiseEvent(
                new UiSnoozeCancelNotification(
                    GetAnalyticsKey(),
                    _connectionPauseTimerService.GetInitialDuration(),
                    _connectionPauseTimerService.GetDuration())).SafeIgnore();
            return Task.CompletedTask;
        }

        private async Task SendDisconnectAnalytics()
        {
            _messagingBus.RaiseEvent(
                new UiDisconnectIntentNotification(
                    GetAnalyticsKey())).SafeIgnore();
        }

        private string GetAnalyticsKey()
        {
            // Only the exact value "sidepanel" selects the first key. Any other value, including
            // null, gets the second.
            return AnalyticsItemName == "sidepanel"
                ? "431nwtg440"
                : "709ihwk863";
        }

        public Task HandleAsync(LogoutClickedMessage message, System.Threading.CancellationToken cancellationToken)
        {
            // On logout any pause is aborted, with true as the argument.
            _uiVpnConnection.AbortPause(true);
            return Task.CompletedTask;
        }
    }
}
