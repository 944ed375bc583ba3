/*
 * Turns side-panel pause and resume clicks into calls on the VPN pause service, starting or
 * stopping the pause timer and publishing interaction and analytics events along the way. Each
 * action has its own flag and AsyncLock, so a click that arrives while the same action is running
 * is dropped rather than queued. Pausing starts its service calls without awaiting them, so the
 * lock only covers starting them. On logout, any pause is aborted after the inherited logout
 * handling.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;

namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    public class PauseConnectionViewModel : BaseConnectionStateHandler, IAnalyticsReportable
    {
        private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;
        /// <summary>
        /// Separate locks let a resume run while a pause is inside its lock, and the other way
        /// round.
        /// </summary>
        private readonly AsyncLock _pauseAsyncLock;
        private readonly AsyncLock _resumeAsyncLock;
        /// <summary>
        /// Set inside the matching lock and checked before taking it, so a second click during a
        /// running action returns at once instead of waiting.
        /// </summary>
        private bool _pausedClicked;
        private bool _resumeClicked;
        private string _analyticsItemName;

        public PauseConnectionViewModel(IEventFacade eventFacade,
            IMessagingBus messagingBus,
            IVpnConnectionPauseService vpnConnectionPauseService,
            ICurrentUser currentUser,
            IConnectionPauseTimerService connectionPauseTimerService,
            IVpnConnectionStateService connectionStateService)
            : base(eventFacade, currentUser, connectionStateService)
        {
            _pauseAsyncLock = new AsyncLock();
            _resumeAsyncLock = new AsyncLock();
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;
            _vpnConnectionPauseService = vpnConnectionPauseService;
            _connectionPauseTimerService = connectionPauseTimerService;
        }

        public string AnalyticsItemName
        {
            get => _analyticsItemName;
            set
            {
                if (string.Equals(_analyticsItemName, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _analyticsItemName = value;
                NotifyOfPropertyChange();
            }
        }

        public async Task Pause(int minutes)
        {
            // Published before the guard, so every click is reported even when it is then ignored.
            _eventFacade.PublishAsync(new global::LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SidePanelPauseConnectionClicked()).SafeIgnore();
            if (_pausedClicked)
            {
                return;
            }

            using (await _pauseAsyncLock.LockAsync())
            {
                _pausedClicked = true;
                // Minutes are converted as given: 15 becomes a 15-minute span, and zero or a
                // negative value passes through unchanged.
                await PauseConnection(System.TimeSpan.FromMinutes(minutes));
                _pausedClicked = false;
            }
        }

        public async Task Resume()
        {
            _eventFacade.PublishAsync(new global::LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel.SidePanelResumeConnectionClicked()).SafeIgnore();
            if (_resumeClicked)
            {
                return;
            }

            using (await _resumeAsyncLock.LockAsync())
            {
                _resumeClicked = true;
                // The analytics event goes out before the resume call, and the pause timer is
                // stopped after it.
                SendResumeAnalytics().SafeIgnore();
                _vpnConnectionPauseService.Resume();
                _connectionPauseTimerService.TimerStop().SafeIgnore();
                _resumeClicked = false;
            }
        }

        private async Task PauseConnection(TimeSpan time)
        {
            // Order is pause analytics, then the timer start with the same duration, then the
            // disconnect intent, then the pause itself. None of these is awaited.
            SendPauseConnectionAnalytics(time).SafeIgnore();
            _connectionPauseTimerService.TimerStart(time).SafeIgnore();
            SendDisconnectAnalytics().SafeIgnore();
            _vpnConnectionPauseService.Pause(time, false).SafeIgnore();
        }

        private Task SendPauseConnectionAnalytics(TimeSpan time)
        {
            // Invariant culture keeps the duration text the same in every locale: half a minute is
            // sent as 0.5, never 0,5, and a 15-minute pause as 15.
            _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "Snooze", AnalyticsItemName, time.TotalMinutes.ToString(CultureInfo.InvariantCulture))).SafeIgnore();
            return Task.CompletedTask;
        }

        private Task SendResumeAnalytics()
        {
            _eventFacade.PublishAsync(new UiConnectionClicked(AnalyticsItemName, @"connect_resume")).SafeIgnore();
            return Task.CompletedTask;
        }

        private async Task SendDisconnectAnalytics()
        {
            _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore();
        }

        public override async Task Handle(LorbeRel.Core.Messages.Settings.LogoutTriggered message, System.Threading.CancellationToken cancellationToken)
        {
            await base.Handle(message, cancellationToken);
            // Any active pause is aborted only after the inherited logout handling has completed.
            _vpnConnectionPauseService.AbortPause().SafeIgnore();
        }
    }
}
