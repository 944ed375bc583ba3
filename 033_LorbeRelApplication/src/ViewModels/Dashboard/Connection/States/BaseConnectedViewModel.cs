/*
 * Serves as the shared base for dashboard view models shown while a VPN connection is up. It
 * offers reconnect, timed pause and disconnect commands and keeps the IP and ISP panel current.
 * Pause stores the task returned by PauseConnection, and CanPause reports false until that task
 * completes. Disconnect is split into NotifyOfDisconnectClick and InitiateDisconnect so an
 * override of Disconnect can reuse either step and add its own logic between them.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using MessageStatus = LorbeRel.Core.Messages.Status;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public abstract class BaseConnectedViewModel : Screen, IUiEventHandler<IpChanged>, ICarryIpIspInfo
    {
        private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;
        private readonly IMessagingBus _messagingBus;

        protected readonly IEventFacade EventFacade;
        public IIPAndIspInfo IPAndIspInfo { get; }

        #region Pausing Connection 
        /// <summary>
        /// Starts as a completed task so CanPause returns true before any pause has run.
        /// </summary>
        private Task _pauseTask = Task.CompletedTask;
        #endregion

        protected BaseConnectedViewModel(
            IVpnConnectionPauseService vpnConnectionPauseService,
            IVpnConnectionController vpnConnectionController,
            IEventFacade eventFacade,
            IConnectionPauseTimerService connectionPauseTimerService,
            IMessagingBus messagingBus,
            IIPAndIspInfo ipAndIspInfo)
        {
            _vpnConnectionPauseService = vpnConnectionPauseService;
            _vpnConnectionController = vpnConnectionController;
            EventFacade = eventFacade;
            _connectionPauseTimerService = connectionPauseTimerService;
            _messagingBus = messagingBus;
            IPAndIspInfo = ipAndIspInfo;
        }

        /// <summary>
        /// IP updates are applied only while this screen is active. An inactive state ignores them,
        /// and LoadIpIspInfo is the way to load the data on demand.
        /// </summary>
        public Task Handle(IpChanged notification, System.Threading.CancellationToken cancellationToken)
        {
            if (IsActive)
            {
                IPAndIspInfo.UpdateIspInformation(notification.IpInsightsInformation);
            }

            return Task.CompletedTask;
        }

        public Task LoadIpIspInfo(System.Threading.CancellationToken cancellationToken)
        {
            return IPAndIspInfo.LoadIpIspInformation(cancellationToken);
        }

        #region Connection Controls

        public async Task Reconnect()
        {
            EventFacade.PublishAsync(new DashboardsReconnectClicked()).SafeIgnore();
            // The request carries Dashboard as the disconnect origin for analytics.
            await _vpnConnectionController.Reconnect(new BrareVan.LorbeRel.Vpn.Contracts.Requests.VpnReconnectRequested
            {
                DisconnectAnalyticsData = new DisconnectAnalyticsData
                {
                    Origin = DisconnectOrigin.Dashboard, AnalyticsItemName = "dashboard_screen"
                }
            });
        }

        /// <summary>
        /// Returns true only after the last pause task has completed, so pausing is not offered
        /// again while a pause call is pending.
        /// </summary>
        public bool CanPause(int minutes)
        {
            return _pauseTask.IsCompleted;
        }

        public async Task Pause(int minutes)
        {
            EventFacade.PublishAsync(new SidePanelPauseConnectionClicked()).SafeIgnore();
            // The task is stored before it is awaited, so CanPause sees the pending pause for the
            // whole await. Example: Pause(15) passes a 15-minute TimeSpan.
            _pauseTask = PauseConnection(TimeSpan.FromMinutes(minutes));
            await _pauseTask;
        }

        public virtual async Task Disconnect()
        {
            // The click event is not awaited, so the disconnect starts without waiting for it.
            NotifyOfDisconnectClick().SafeIgnore();
            await InitiateDisconnect();
        }

        protected Task NotifyOfDisconnectClick()
        {
            return EventFacade.PublishAsync(new DashboardsDisconnectClicked());
        }

        /// <summary>
        /// Uses Disconnected as the origin, while the connecting states' cancel uses Disconnecting.
        /// This keeps the two kinds of stop apart in the analytics data.
        /// </summary>
        protected Task InitiateDisconnect()
        {
            return _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.Disconnected, AnalyticsItemName = "dashboard_screen"
            });
        }

        private Task PauseConnection(TimeSpan time)
        {
            // The analytics event, timer start and disconnect-intent event are started without
            // awaiting. Only the pause service's task is returned, so the stored pause task
            // completes when that call finishes.
            SendPauseConnectionAnalytics(time).SafeIgnore();
            _connectionPauseTimerService.TimerStart(time).SafeIgnore();
            _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore();

            return _vpnConnectionPauseService.Pause(time);
        }

        private Task SendPauseConnectionAnalytics(TimeSpan time)
        {
            // Minutes are formatted with the invariant culture. Example: 15 minutes gives "15",
            // and 1.5 minutes gives "1.5" whatever the user's locale.
            return EventFacade.PublishAsync(new AnalyticsEvent(
                UIAnalyticItemType.Tap,
                "Snooze",
                "dashboard_screen",
                time.TotalMinutes.ToString(CultureInfo.InvariantCulture)));
        }

        #endregion

    }
}
