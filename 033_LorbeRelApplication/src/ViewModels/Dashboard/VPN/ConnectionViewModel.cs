/*
 * Drives the dashboard's VPN connection card. User actions (connect, cancel, pause, reconnect,
 * disconnect) become calls on the connection controller, the pause service and the event bus. VPN
 * state messages decide which IP-info child screen is active. Connect and the combo-button handler
 * first put the user IP-info screen into its waiting state and activate it. A VpnStateChanged with
 * an active server rebuilds the combo entries and, for connected-like states, fills the server
 * screen's ServerInfo before activating it. Combo entries encode the action in Duration: negative
 * disconnects, zero reconnects and positive pauses for that many minutes.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Logging.Abstractions;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using static LorbeRel.Application.Core.Extensions.EnumToIconTypesExtensions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.ViewModels.Dashboard.VPN.IPInfoStates;
using LorbeRel.Application.ViewModels.SidePanel.Connection;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using MediatR;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Messages.Connection;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN
{
    /// <summary>
    /// Receives ConnectionPausedTimeSpan ticks to refresh the pause countdown label, and
    /// VpnStateChanged to rebuild the drop-down and swap the IP-info screen.
    /// </summary>
    public class ConnectionViewModel
        : BaseConnectionStateHandler,
            IUiEventHandler<ConnectionPausedTimeSpan>,
            IUiEventHandler<VpnStateChanged>
    {
        /// <summary>
        /// Sent as the analytics item name with every disconnect, reconnect, quick connect and
        /// snooze request built in this class.
        /// </summary>
        private const string SidebarAnalyticsItemName = "WVPN-9995";

        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly IVpnConnectionPauseService _vpnConnectionPauseService;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IConnectionPauseTimerService _connectionPauseTimerService;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly UserIpInfoViewModel _userIpInfoViewModel;
        private readonly ServerIpInfoViewModel _serverIpInfoViewModel;

        /// <summary>
        /// Set while Pause is running, so a second pause click arriving before it finishes is
        /// ignored.
        /// </summary>
        private bool _pausedClicked;
        /// <summary>
        /// Guards Connect only across its 500 ms delay; it is cleared before the quick connect
        /// started afterwards has finished, because that call is not awaited.
        /// </summary>
        private bool _isRunning;

        public VpnConnectionState ServerConnectionState
        {
            get;
            set
            {
                // Raises change notification only when Equals reports a different value; the other
                // notifying properties follow the same pattern.
                if (Equals(field, value))
                {
                    return;
                }

                field = value;

                NotifyOfPropertyChange(nameof(ServerConnectionState));
            }
        }

        public ComboButtonEntry SelectedConnectionComboButtonItem
        {
            get;
            set
            {
                if (Equals(field, value))
                {
                    return;
                }

                field = value;

                NotifyOfPropertyChange(nameof(SelectedConnectionComboButtonItem));
            }
        }

        /// <summary>
        /// Computed from VpnState on each read.
        /// </summary>
        public bool IsMeshnetConnected => VpnState == ConnectionState.MeshnetConnected;

        /// <summary>
        /// Full action list. Duration doubles as the action code read by
        /// OnConnectionComboButtonItemClicked: 5, 30 and 60 pause for that many minutes, -1
        /// disconnects and 0 reconnects. Labels are resolved once, when the instance is built.
        /// </summary>
        private readonly ComboButtonEntry[] _allEntries =
        {
            new(TranslationKeys.Pause5Minutes.GetValue(), 5),
            new(TranslationKeys.Pause30Minutes.GetValue(), 30),
            new(TranslationKeys.Pause1Hour.GetValue(), 60),
            new(TranslationKeys.Disconnect.GetValue(), -1),
            new(TranslationKeys.Reconnect.GetValue(), 0),
        };

        /// <summary>
        /// Used instead of _allEntries while Meshnet is connected, so only disconnect is offered;
        /// it keeps Duration -1, so InitDropDownItems still finds a selection.
        /// </summary>
        private readonly ComboButtonEntry[] _onlyDisconnectEntry =
        {
            new(TranslationKeys.Disconnect.GetValue(), -1)
        };

        /// <summary>
        /// Get-only and cleared and refilled in place, so the bound collection instance never
        /// changes.
        /// </summary>
        public ObservableCollection<ComboButtonEntry> ConnectionComboButtonEntries { get; } = [];

        /// <summary>
        /// Starts from a fixed time text and is overwritten by each ConnectionPausedTimeSpan
        /// received while VpnState is Paused.
        /// </summary>
        public string ConnectionPausedLabel
        {
            get;
            set
            {
                if (string.Equals(field, value, StringComparison.Ordinal))
                {
                    return;
                }

                field = value;

                NotifyOfPropertyChange(nameof(ConnectionPausedLabel));
            }
        } = TranslationKeys.ConnectionPausedDescription.GetValue("00:59");

        public ConnectionViewModel(
            IEventFacade eventFacade,
            IMessagingBus messagingBus,
            ICurrentUser currentUser,
            IVpnConnectionStateService vpnConnectionStateService,
            IVpnConnectionController vpnConnectionController,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            IConnectionPauseTimerService connectionPauseTimerService,
            IVpnConnectionPauseService vpnConnectionPauseService,
            IAutoConnectResolver autoConnectResolver,
            UserIpInfoViewModel userIpInfoViewModel,
            ServerIpInfoViewModel serverIpInfoViewModel)
            : base(eventFacade, currentUser, vpnConnectionStateService)
        {
            _eventFacade = eventFacade;
            _vpnConnectionController = vpnConnectionController;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _connectionPauseTimerService = connectionPauseTimerService;
            _vpnConnectionPauseService = vpnConnectionPauseService;
            _autoConnectResolver = autoConnectResolver;
            _userIpInfoViewModel = userIpInfoViewModel;
            _serverIpInfoViewModel = serverIpInfoViewModel;
            _messagingBus = messagingBus;
            _vpnConnectionStateService = vpnConnectionStateService;
            // Builds the drop-down from VpnState as it is at construction; later VpnStateChanged
            // messages rebuild it.
            InitDropDownItems();
        }

        /// <summary>
        /// A true result from the untrusted-Wi-Fi auto-connect prompt drops the cancel; otherwise
        /// the controller disconnects with the CancelConnectionUi origin.
        /// </summary>
        public async Task CancelConnection()
        {
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.CancelConnectionUi,
                AnalyticsItemName = SidebarAnalyticsItemName
            });
        }

        public async Task Connect()
        {
            // The user IP screen is put into its waiting state and activated even when another
            // Connect is still in its delay.
            await ActivateUserIpInfoVm(CancellationToken.None);

            if (_isRunning)
            {
                return;
            }
            try
            {
                _isRunning = true;
                IsBusy = true;
                // IsBusy is raised before the 500 ms wait and is not cleared here. The quick
                // connect is passed to SafeIgnore instead of being awaited, so Connect returns and
                // _isRunning resets while it may still be running.
                await Task.Delay(TimeSpan.FromMilliseconds(500));
                QuickConnectAfterDelay().SafeIgnore();
            }
            finally
            {
                _isRunning = false;
            }
        }

        /// <summary>
        /// Items that are not ComboButtonEntry are ignored. Example: the 30-minute entry calls
        /// Pause(30), the -1 entry calls Disconnect and the 0 entry calls Reconnect. The user IP
        /// screen is activated first in every case.
        /// </summary>
        public async Task OnConnectionComboButtonItemClicked(ItemClickedRoutedEventArgs args)
        {
            await ActivateUserIpInfoVm(CancellationToken.None);

            if (args.Item is ComboButtonEntry entry)
            {
                switch (entry.Duration)
                {
                    case < 0:
                        await Disconnect();
                        break;

                    case 0:
                        await Reconnect();
                        break;

                    default:
                        await Pause(entry.Duration);
                        break;
                }
            }
        }

        /// <summary>
        /// Updates the countdown only while paused. Minutes are the floor of TotalMinutes, so hours
        /// are folded in: 1 h 5 min 7 s gives 65.1, which formats as "65:07", and 42 s gives
        /// "00:42".
        /// </summary>
        public Task Handle(ConnectionPausedTimeSpan message, CancellationToken cancellationToken)
        {
            if (VpnState == ConnectionState.Paused)
            {
                var timeLeftFormatted =
                    $"{Math.Floor(message.TimeLeft.TotalMinutes):00}:{message.TimeLeft.Seconds:00}";

                ConnectionPausedLabel =
                    TranslationKeys.ConnectionPausedDescriptionFormatted.GetValue(timeLeftFormatted);
            }

            return Task.CompletedTask;
        }

        public async Task Handle(VpnStateChanged message, CancellationToken cancellationToken)
        {
            var source = message.SourceVpnConnectionState;
            // Messages without a source state or active server are ignored, leaving the drop-down
            // and the active screen as they were.
            if (source?.ActiveServer is null)
            {
                return;
            }

            // Rebuilt on each qualifying state change, so entering or leaving Meshnet switches
            // between the full list and disconnect-only; the selection resets to the disconnect
            // entry.
            InitDropDownItems();
            switch (VpnState)
            {
                // Connected-like states show the server screen, with its ServerInfo filled before
                // activation; any other state, for example Paused, falls back to the user IP
                // screen.
                case ConnectionState.Connected:
                case ConnectionState.Recovery:
                case ConnectionState.BadThreatBlockerDnsSetting:
                    await UpdateServerIpInfo(source);
                    await ActivateServerIpInfoVm(cancellationToken);
                    break;
                default:
                    await ActivateUserIpInfoVm(cancellationToken);
                    break;
            }
        }

        /// <summary>
        /// The selection always lands on the Duration -1 entry, which both lists contain, so it is
        /// never null after this call.
        /// </summary>
        private void InitDropDownItems()
        {
            FillConnectionComboButtonEntries();
            SelectedConnectionComboButtonItem =
                ConnectionComboButtonEntries.FirstOrDefault(l => l.Duration == -1);
        }

        private void FillConnectionComboButtonEntries()
        {
            ConnectionComboButtonEntries.Clear();

            // Meshnet connections offer only disconnect; pause and reconnect are left out.
            if (VpnState == ConnectionState.MeshnetConnected)
            {
                ConnectionComboButtonEntries.AddRange(_onlyDisconnectEntry);
                return;
            }

            ConnectionComboButtonEntries.AddRange(_allEntries);
        }

        /// <summary>
        /// Reconnect is tagged ReconnectUi and, unlike Disconnect and CancelConnection, shows no
        /// prompt.
        /// </summary>
        private async Task Reconnect()
        {
            await _vpnConnectionController.Reconnect(new VpnReconnectRequested
            {
                DisconnectAnalyticsData = new DisconnectAnalyticsData
                {
                    Origin = DisconnectOrigin.ReconnectUi,
                    AnalyticsItemName = SidebarAnalyticsItemName
                }
            });
        }

        /// <summary>
        /// PauseConnection completes synchronously, so the _pausedClicked guard is released as soon
        /// as the pause calls are started, not when the pause takes effect.
        /// </summary>
        private async Task Pause(int minutes)
        {
            if (_pausedClicked)
            {
                return;
            }

            _pausedClicked = true;
            // Example: Pause(60) gives a 60-minute TimeSpan.
            var timeSpan = TimeSpan.FromMinutes(minutes);
            await PauseConnection(in timeSpan);

            _pausedClicked = false;
        }
        
        /// <summary>
        /// Starts the snooze analytics, the countdown timer and the pause itself in that order.
        /// None of them is awaited, so this returns before any of them completes.
        /// </summary>
        private Task PauseConnection(in TimeSpan time)
        {
            SendPauseConnectionAnalytics(in time).SafeIgnore();
            _connectionPauseTimerService.TimerStart(time).SafeIgnore();
            SendDisconnectAnalytics().SafeIgnore();
            _vpnConnectionPauseService.Pause(time, false).SafeIgnore();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Disconnect path for the -1 combo entry.
        /// </summary>
        private async Task Disconnect()
        {
            // Nothing happens when the state service already reports Disconnected, unless VpnState
            // is Paused, because leaving a pause also goes through this method.
            if (_vpnConnectionStateService.VpnState == global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected &&
                VpnState != ConnectionState.Paused)
            {
                return;
            }

            bool shouldAutoConnectIfAbortingPause;
            // Because && short-circuits, the untrusted-Wi-Fi prompt is shown only outside Meshnet
            // and Paused; a true result from it cancels the disconnect.
            var shouldAbortOnPausedState = VpnState is not
                (ConnectionState.MeshnetConnected or ConnectionState.Paused) &&
                await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage();

            if (shouldAbortOnPausedState)
            {
                return;
            }

            // Asked after the prompt; only the paused branch uses the answer.
            shouldAutoConnectIfAbortingPause = await _autoConnectResolver.ShouldAutoConnect();

            if (VpnState == ConnectionState.Paused)
            {
                await TryDisconnectWhilePaused(shouldAutoConnectIfAbortingPause);
                return;
            }

            // Normal disconnect, tagged with the UI origin.
            await _vpnConnectionController.Disconnect(new DisconnectAnalyticsData
            {
                Origin = DisconnectOrigin.UI,
                AnalyticsItemName = SidebarAnalyticsItemName
            });
        }

        /// <summary>
        /// Leaves a pause by publishing AbortPauseRequested. If auto-connect is not expected, it
        /// publishes at once with no prompt. If it is expected, the prompt is shown and a true
        /// result suppresses the publish. Cases: false publishes; true with prompt true does
        /// nothing; true with prompt false publishes.
        /// </summary>
        private async Task TryDisconnectWhilePaused(bool shouldAutoConnect)
        {
            var continueDisconnect = !shouldAutoConnect;

            continueDisconnect = continueDisconnect ||
                                 !await _autoConnectOnUntrustedWifiMessageBoxes
                                     .ShowDisableAutoConnectOnUntrustedMessage();

            if (continueDisconnect)
            {
                _eventFacade.Publish(new AbortPauseRequested()).SafeIgnore();
            }
        }

        /// <summary>
        /// Publishes a Snooze product event with the pause length as invariant-culture minutes; for
        /// example, 30 minutes becomes "30" whatever the user's locale.
        /// </summary>
        private Task SendPauseConnectionAnalytics(in TimeSpan time)
        {
            _eventFacade
                .Publish(
                    new AnalyticsEvent(UIAnalyticItemType.ProductEvent, "Snooze",
                        SidebarAnalyticsItemName,
                        time.TotalMinutes.ToString(CultureInfo.InvariantCulture)))
                .SafeIgnore();

            return Task.CompletedTask;
        }

        private Task SendDisconnectAnalytics()
        {
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Started without await by Connect, after its 500 ms delay.
        /// </summary>
        private async Task QuickConnectAfterDelay()
        {
            await _vpnConnectionController.QuickConnectAsync(SidebarAnalyticsItemName);
        }

        /// <summary>
        /// The waiting flag is set before activation, so the screen shows its waiting state until
        /// an IpInsightInformation with insight data clears it.
        /// </summary>
        private async Task ActivateUserIpInfoVm(CancellationToken cancellationToken)
        {
            _userIpInfoViewModel.StartWaitingForIpData();
            await ActivateItemAsync(_userIpInfoViewModel, cancellationToken);
        }

        private async Task ActivateServerIpInfoVm(CancellationToken cancellationToken)
        {
            _serverIpInfoViewModel.StartWaitingForIpData();
            await ActivateItemAsync(_serverIpInfoViewModel, cancellationToken);
        }

        /// <summary>
        /// Chooses how to describe the server from the connection type; a null ConnectionParameters
        /// or an unlisted type leaves the previous ServerInfo in place.
        /// </summary>
        private async Task UpdateServerIpInfo(VpnConnectionState serverConnectionState)
        {
            switch (serverConnectionState.ConnectionParameters?.ConnectionType)
            {
                case ConnectionType.Standard:
                case ConnectionType.Quickconnect:
                case ConnectionType.Meshnet0PacketLoss:
                case ConnectionType.MeshnetRouted:
                    _serverIpInfoViewModel.SetServerInfo(GetStandardVpnServerInfo(serverConnectionState));
                    break;
                case ConnectionType.VirtualLocation:
                case ConnectionType.DoubleVpn:
                case ConnectionType.Dedicated:
                case ConnectionType.P2P:
                    _serverIpInfoViewModel.SetServerInfo(GetCategoryServerInfo(serverConnectionState));
                    break;
                case ConnectionType.Meshnet:
                    _serverIpInfoViewModel.SetServerInfo(GetMeshnetServerInfo(serverConnectionState));
                    break;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Titled by country, with the flag obtained by passing the server country code through
        /// GetValueFromDescription. ActiveServer is non-null here because Handle returns earlier
        /// without one.
        /// </summary>
        private static ServerInfo GetStandardVpnServerInfo(VpnConnectionState serverConnectionState)
        {
            return new ServerInfo
            {
                ConnectionTitle = serverConnectionState.ActiveServer.MetaData.CountryName,
                ServerName = serverConnectionState.ServerName(),
                Flag = serverConnectionState
                    .ServerCountryCode()
                    .GetValueFromDescription<FlagIconType>(),
                IsStandardConnection = true,
                IsMeshnetConnection = false,
            };
        }

        /// <summary>
        /// Titled by the server category, with the server group's icon instead of a flag.
        /// ConnectionParameters is non-null here because this is reached only through a matched
        /// connection type.
        /// </summary>
        private static ServerInfo GetCategoryServerInfo(VpnConnectionState serverConnectionState)
        {
            return new ServerInfo
            {
                ConnectionTitle = serverConnectionState.ServerCategory().ToString(),
                ServerName = serverConnectionState.ServerName(),
                Icon = serverConnectionState.ConnectionParameters.Query.ServerGroup.ToIconTypes(),
                IsStandardConnection = false,
                IsMeshnetConnection = false
            };
        }

        /// <summary>
        /// Titled by server name, with ServerName left unset and the peer OS icon. It falls back to
        /// a fixed logo icon when the chain yields null, as with no ActiveServer.
        /// </summary>
        private static ServerInfo GetMeshnetServerInfo(VpnConnectionState serverConnectionState)
        {
            return new ServerInfo
            {
                ConnectionTitle = serverConnectionState.ServerName(),
                Icon = serverConnectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType
                    .ToIconTypes() ?? IconTypes.ValsaLiaLogoFilledColor,
                IsStandardConnection = false,
                IsMeshnetConnection = true,
            };
        }
    }
}
