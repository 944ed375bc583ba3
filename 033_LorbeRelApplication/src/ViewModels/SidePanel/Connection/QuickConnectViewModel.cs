/*
 * Side-panel connection controls: quick connect, disconnect, cancel and reconnect, plus login and
 * internet flags for the view. Each action publishes a user-journey event and then calls the VPN
 * controller with analytics data that carries AnalyticsItemName. Disconnect and Cancel stop early
 * when the untrusted Wi-Fi auto-connect message returns true. A paused connection is resolved by
 * publishing AbortPauseRequested instead of disconnecting. The login flag follows
 * UserStatusChanged, and the internet flag follows NoNetStateChanged after the base class has
 * handled it. On first initialization the auto-connect manager refreshes its values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Contextual;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    public class QuickConnectViewModel
        : BaseConnectionStateHandler
        , IAnalyticsReportable
        , ISubscribedEventHandler<UserStatusChanged>
    {
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly IAutoConnectManager _autoConnectManager;
        /// <summary>
        /// Makes Disconnect calls run one at a time, so a second click re-checks the state only
        /// after the first has finished.
        /// </summary>
        private readonly AsyncLock _disconnectLock = new AsyncLock();
        private bool _isRunning;
        private bool _isUserLoggedIn;
        private bool _isConnectedToInternet;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IEventFacade _eventFacade;
        private string _analyticsItemName;

        public QuickConnectViewModel(
            ConnectionStatusViewModel connectionStatusHeader,
            PauseConnectionViewModel pauseConnection,
            AutoConnectionViewModel autoConnection,
            IVpnConnectionController vpnConnectionController,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            IEventFacade eventFacade,
            IAutoConnectManager autoConnectManager,
            ICurrentUser currentUser,
            IAutoConnectResolver autoConnectResolver,
            IVpnConnectionStateService vpnConnectionStateService)
            : base(eventFacade, currentUser, vpnConnectionStateService)
        {
            ConnectionStatusHeader = connectionStatusHeader;
            PauseConnection = pauseConnection;
            _vpnConnectionController = vpnConnectionController;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _autoConnectManager = autoConnectManager;
            AutoConnection = autoConnection;
            // The status header activates and deactivates together with this view model.
            ConnectionStatusHeader.ConductWith(this);
            IsBusy = false;
            // Treated as online until a NoNetStateChanged notification says otherwise.
            IsConnectedToInternet = true;
            _autoConnectResolver = autoConnectResolver;
            _vpnConnectionStateService = vpnConnectionStateService;
            _eventFacade = eventFacade;
        }

        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set
            {
                if (_isUserLoggedIn == value)
                {
                    return;
                }

                _isUserLoggedIn = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsConnectedToInternet
        {
            get => _isConnectedToInternet;
            set
            {
                if (_isConnectedToInternet == value)
                {
                    return;
                }

                _isConnectedToInternet = value;
                NotifyOfPropertyChange();
            }
        }

        public string AnalyticsItemName
        {
            get => _analyticsItemName;
            set
            {
                if (string.Equals(_analyticsItemName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _analyticsItemName = value;
                NotifyOfPropertyChange();
            }
        }

        public AutoConnectionViewModel AutoConnection { get; }

        public ConnectionStatusViewModel ConnectionStatusHeader { get; }

        public PauseConnectionViewModel PauseConnection { get; }

        /// <summary>
        /// Caliburn runs this once, on first activation, to refresh the auto-connect values.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await _autoConnectManager.UpdateAutoConnectValues();
        }

        public async Task Disconnect()
        {
            _eventFacade.Publish(new SidePanelDisconnectClicked()).SafeIgnore();

            using (await _disconnectLock.LockAsync())
            {
                // This check reads the service's VPN state, while the checks below read this
                // handler's ConnectionState. An already disconnected service still continues when
                // the view shows Paused, so the pause can be aborted.
                if (_vpnConnectionStateService.VpnState == global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected &&
                    VpnState != ConnectionState.Paused)
                {
                    return;
                }

                // Meshnet and paused states skip the message; in other states, a true result
                // cancels the disconnect.
                if (VpnState != ConnectionState.MeshnetConnected &&
                    VpnState != ConnectionState.Paused &&
                    await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
                {
                    return;
                }

                var shouldAutoConnect = await _autoConnectResolver.ShouldAutoConnect();

                // When paused, the controller is never called. The pause is aborted when
                // auto-connect isn't due, or when it is due and the message returns false. For
                // example, if auto-connect is due and the message returns true, nothing is
                // published. The message appears only when auto-connect is due.
                if (VpnState == ConnectionState.Paused)
                {
                    if (!shouldAutoConnect || !await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
                    {
                        _eventFacade.Publish(new AbortPauseRequested()).SafeIgnore();
                    }

                    return;
                }

                await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
                {
                    Origin = DisconnectOrigin.ApplicationSidePanel,
                    AnalyticsItemName = AnalyticsItemName
                });
            }
        }

        /// <summary>
        /// The click event is published even when the click is then ignored. The flag covers only
        /// the 500 ms wait, because QuickConnectAfterDelay is started and not awaited, so the flag
        /// clears while the connect may still be running.
        /// </summary>
        public Task QuickConnect()
        {
            _eventFacade.Publish(new SidePanelQuickConnectClicked()).SafeIgnore();

            if (_isRunning)
            {
                return Task.CompletedTask;
            }

            Task.Run(
                async () =>
                {
                    try
                    {
                        _isRunning = true;

                        // MND-3817
                        // add a delay to handle window mouse leave events, thus quick connect may be triggered unintentionally
                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        QuickConnectAfterDelay().SafeIgnore();
                    }
                    finally
                    {
                        _isRunning = false;
                    }
                });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Both the journey event and the CancelConnection status message go out before the message
        /// box, so they are sent even when a true result stops the disconnect.
        /// </summary>
        public async Task Cancel()
        {
            _eventFacade.Publish(ResolveCancelConnectionEvent()).SafeIgnore();
            _eventFacade.PublishAsync(new global::LorbeRel.Core.Messages.Status.CancelConnection()).SafeIgnore();

            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.ApplicationSidePanelCancel,
                AnalyticsItemName = AnalyticsItemName
            });
        }

        /// <summary>
        /// Returns the no-net retry event only when connection parameters exist and FromNoNet is
        /// true; otherwise, including when there are no parameters, it returns the side-panel
        /// cancel event.
        /// </summary>
        private IUserJourneyEvent ResolveCancelConnectionEvent()
        {
            return _vpnConnectionStateService.ConnectionParameters?.FromNoNet ?? false
                 ? new CancelConnectionOnNoNetRetryClicked()
                 : new SidePanelCancelConnectionClicked();
        }

        /// <summary>
        /// The reconnect carries disconnect analytics with the Reconnect origin and the current
        /// item name.
        /// </summary>
        public async Task Reconnect()
        {
            _eventFacade.Publish(new SidePanelReconnectClicked()).SafeIgnore();

            await _vpnConnectionController.Reconnect(new VpnReconnectRequested
            {
                DisconnectAnalyticsData = new DisconnectAnalyticsData
                {
                    Origin = DisconnectOrigin.Reconnect,
                    AnalyticsItemName = AnalyticsItemName
                }
            });
        }

        public Task Handle(UserStatusChanged notification, CancellationToken cancellationToken)
        {
            IsUserLoggedIn = notification.User.IsLoggedIn();
            return Task.CompletedTask;
        }

        private async Task QuickConnectAfterDelay()
        {
            await _vpnConnectionController.QuickConnectAsync(AnalyticsItemName);
        }

        /// <summary>
        /// The base handler runs first, and then the internet flag is copied from the notification.
        /// </summary>
        public override Task Handle(NoNetStateChanged notification, CancellationToken cancellationToken)
        {
            base.Handle(notification, cancellationToken);
            IsConnectedToInternet = notification.IsConnectedToNetwork;
            return Task.CompletedTask;
        }
    }
}
