/*
 * Drives automatic VPN connection. Entry points (startup, an enable message, the end of a snooze)
 * pass through the resolver and the permission checker, then start one periodic task created with
 * a 20-second interval. Each run re-checks the resolver, and when no attempt is in progress it
 * builds connect parameters from saved settings for the UI connection service. VPN errors count
 * consecutive failures and either publish a backoff pause or request that auto-connect be turned
 * off. A Connected status resets the count.
 */
using MediatR;
using LorbeRel.Application.Core.Common;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging;
using LorbeRel.Shared;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.AutoConnect
{
    public class AutoConnector :
        IAutoConnector,
        Caliburn.Micro.IHandle<EnableAutoConnectMessage>,
        IEventHandler<VpnManagerErrorOccurred>,
        INotificationHandler<VpnManagerErrorOccurred>,
        IEventHandler<VpnConnectionServiceStatusChanged>,
        INotificationHandler<VpnConnectionServiceStatusChanged>,
        IEventHandler<SnoozeStateChanged>,
        INotificationHandler<SnoozeStateChanged>
    {
        private static readonly TimeSpan _connectOnUntrustedInterval =
            TimeSpan.FromSeconds(20);

        private readonly IAutoConnectPersistedSettings _settingsManager;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly IServerPicker _serverPicker;
        private readonly IPeriodicTask _connectedOnUntrustedTask;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly IMessagingBus _messagingBus;
        private readonly IUiVpnConnection _uiVpnConnection;
        /// <summary>
        /// Rebuilt whenever the failure count is zero, so each run of failures gets a fresh backoff
        /// schedule. It is null until the first error is handled.
        /// </summary>
        private RetryWithExponentialBackoff _retryWithExponentialBackoff;
        private readonly IConnectionPermissionChecker _connectionPermissionChecker;
        private readonly ICurrentNetwork _currentNetwork;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IEventFacade _eventFacade;

        private readonly Logging.Abstractions.ILog _log =
            LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Failures since the last reset. It is cleared by ResetReconnect, which runs on a
        /// Connected status while the network is auto-connectable.
        /// </summary>
        private int _failedConnectionCount;
        /// <summary>
        /// Stops the periodic task from being started twice; StopAutoConnectPeriodicTask clears it.
        /// </summary>
        private bool _periodicTaskRunning;
        /// <summary>
        /// While true, Connect returns without connecting. Only SnoozeStateChanged sets it.
        /// </summary>
        private bool _snoozed;

        public AutoConnector(
            IAutoConnectPersistedSettings settingsManager,
            IMessagingBus messagingBus,
            IServerPicker serverPicker,
            IPeriodicTaskFactory periodicTaskFactory,
            IVpnConnectionService vpnConnectionService,
            IUiVpnConnection uiVpnConnection,
            IRemoteConfigSettingsManager remoteConfigSettings,
            IConnectionPermissionChecker connectionPermissionChecker,
            ICurrentNetwork currentNetwork,
            IAutoConnectResolver autoConnectResolver,
            IEventFacade eventFacade)
        {
            _settingsManager = settingsManager;
            _messagingBus = messagingBus;
            _serverPicker = serverPicker;
            _connectedOnUntrustedTask = periodicTaskFactory.Create(_connectOnUntrustedInterval);
            _vpnConnectionService = vpnConnectionService;
            _uiVpnConnection = uiVpnConnection;
            _remoteConfigSettings = remoteConfigSettings;
            _connectionPermissionChecker = connectionPermissionChecker;
            _currentNetwork = currentNetwork;
            _autoConnectResolver = autoConnectResolver;
            _eventFacade = eventFacade;
        }

        public event EventHandler? AutoConnectSettingsChanged;

        /// <summary>
        /// Set when a failure schedules a backoff pause; cleared after a snooze ends and
        /// auto-connect is started again.
        /// </summary>
        public bool AutoConnectingPaused { get; private set; }

        public TimeSpan ReconnectDuration { get; set; }

        public event EventHandler<string>? ReconnectDisabled;

        public async Task AutoConnectToSetTarget(bool retry = false, bool pause = false)
        {
            var shouldAutoConnect = _autoConnectResolver.ShouldAutoConnect();
            _log.Info($"Auto-connect to set target. Parameter {nameof(shouldAutoConnect)}: {shouldAutoConnect}");
            if (shouldAutoConnect &&
                await _connectionPermissionChecker.IsUserAllowedToConnect())
            {
                // The analytics key is picked as follows: pause without retry gets the first
                // literal, which Connect later flags as ConnectionFromPause. Otherwise it is the
                // second literal when LandLineWifi is selected, else the third. For example, a
                // snooze ending with Retry false passes pause true and gets the first literal.
                var autoActionType = !retry && pause
                    ? "791nwic138"
                    : _settingsManager.SelectedAutoConnectTypes().Contains(AutoConnectType.LandLineWifi)
                        ? "117vqml458"
                        : "402uxtp245";
                // If the task is already running, the call does nothing, so the running task keeps
                // the key and retry flag it was first given.
                await StartAutoConnectPeriodicTask(autoActionType, retry);
            }
        }

        /// <summary>
        /// Makes a single attempt at startup. It connects only if the user may connect and
        /// auto-connect on startup is saved as enabled. It does not ask the resolver or start the
        /// periodic task, though Connect still skips trusted Wi-Fi and snooze.
        /// </summary>
        public async Task ConnectToSetTarget()
        {
            if (!await _connectionPermissionChecker.IsUserAllowedToConnect())
            {
                return;
            }

            if (_settingsManager.IsAutoConnectOnStartupEnabled())
            {
                await Connect("163vrmq128");
            }
        }

        public async Task StartAutoConnectPeriodicTask(
            string analyticsKey = "117vqml458",
            bool retry = false)
        {
            if (!await _connectionPermissionChecker.IsUserAllowedToConnect())
            {
                return;
            }

            // The flag is set before ExecuteAndStart is awaited, so a call arriving during that
            // await sees it set and returns.
            if (!_periodicTaskRunning)
            {
                _periodicTaskRunning = true;
                _log.Info("Starting AutoConnectPeriodicTask");

                // This lambda is the body of the periodic task. It captures analyticsKey and retry
                // from this call.
                await _connectedOnUntrustedTask.ExecuteAndStart(async () =>
                {
                    var shouldAutoConnect = _autoConnectResolver.ShouldAutoConnect();
                    var vpnConnectionState = await _vpnConnectionService.Status();
                    var isTryingToConnect = vpnConnectionState.IsTryingToConnect();
                    // When the network no longer qualifies, the task stops itself. That also
                    // clears the running flag, so a later call can start it again.
                    if (!shouldAutoConnect)
                    {
                        _log.Info("Stopping from Task itself AutoConnectPeriodicTask");
                        StopAutoConnectPeriodicTask();
                        return;
                    }

                    _log.Info($"Executing AutoConnectPeriodicTask. Parameters {nameof(isTryingToConnect)}: {isTryingToConnect}");
                    // A run is skipped while a connection is already being tried, so runs do not
                    // pile up attempts.
                    if (!isTryingToConnect)
                    {
                        await Connect(analyticsKey, retry);
                    }
                });
            }
        }

        /// <summary>
        /// Stops the task and clears the running flag. It is called from the task body, from snooze
        /// handling and from Dispose.
        /// </summary>
        public void StopAutoConnectPeriodicTask()
        {
            _log.Info("Stopping AutoConnectPeriodicTask");
            _connectedOnUntrustedTask.Stop();
            _periodicTaskRunning = false;
        }

        /// <summary>
        /// With the count at zero, the next error handled builds a new backoff schedule.
        /// </summary>
        public void ResetReconnect()
        {
            _failedConnectionCount = 0;
        }

        public async Task Handle(
            VpnManagerErrorOccurred notification,
            CancellationToken token)
        {
            if (!_autoConnectResolver.ShouldAutoConnect())
            {
                // If the auto-connect shouldn't apply - do nothing on failed connections
                return;
            }

            // On the first failure of a run, the backoff is built from the remote retry count,
            // 2,000 ms and 900,000 ms (2 s and 15 min).
            if (_failedConnectionCount == 0)
            {
                var connectionRetryCount = await _remoteConfigSettings.RetryCount();
                _retryWithExponentialBackoff = new RetryWithExponentialBackoff(
                    connectionRetryCount,
                    (int)TimeSpan.FromSeconds(2).TotalMilliseconds,
                    (int)TimeSpan.FromMinutes(15).TotalMilliseconds);
            }

            // Auto-connect is turned off if the error is in the remote list, or once the count
            // equals the retry count. With a retry count of 3, the first three errors each pause
            // and raise the count, and the fourth sees 3 and turns auto-connect off. The count is
            // not reset here.
            var shouldDisconnect = (await _remoteConfigSettings.ErrorsToDisconnect()).Any(error =>
                error == notification.Error);

            if (!shouldDisconnect)
            {
                shouldDisconnect = await _remoteConfigSettings.RetryCount() == _failedConnectionCount;
            }

            if (shouldDisconnect)
            {
                // Both the turn-off request and the disabled message are sent without awaiting.
                _eventFacade.Publish(new AutoConnectTurnOffRequested(), token).SafeIgnore();
                _eventFacade.PublishOnBackgroundThreadAsync(new AutoConnectDisabledMessage());
            }
            else
            {
                _failedConnectionCount += 1;
                AutoConnectingPaused = true;
                // GetDelay is called with 2,000 ms, and the millisecond value it returns becomes
                // ReconnectDuration, which the three pause messages share.
                ReconnectDuration =
                    TimeSpan.FromMilliseconds(
                        _retryWithExponentialBackoff.GetDelay((int)TimeSpan.FromSeconds(2).TotalMilliseconds));
                await _eventFacade.PublishOnUIThreadAsync(new AutoConnectConnectingPausedMessage(ReconnectDuration));
                _eventFacade.PublishOnUIThreadAsync(new PauseConnectionMessage(ReconnectDuration));
                _eventFacade.PublishOnUIThreadAsync(new ConnectionPausedTimeSpan(ReconnectDuration));
            }
        }

        public async Task Handle(
            VpnConnectionServiceStatusChanged notification,
            CancellationToken token)
        {
            // Only a Connected state on an auto-connectable network clears the failure count;
            // other states leave it unchanged.
            if (notification.State == VpnState.Connected && _autoConnectResolver.IsNetworkAutoConnectable())
            {
                ResetReconnect();
            }

            await Task.CompletedTask;
        }

        public async Task Handle(SnoozeStateChanged notification, CancellationToken token)
        {
            // Snooze is recorded only when no backoff pause is active, so a snooze that arrives
            // while paused does not block Connect. The value is updated even when the early return
            // below is taken.
            _snoozed = notification.Snoozed && !AutoConnectingPaused;
            if (!_autoConnectResolver.IsNetworkAutoConnectable())
            {
                return;
            }

            // A snooze turning on stops the task. A snooze turning off starts auto-connect again
            // with pause true and clears the paused flag once that call completes.
            if (notification.Snoozed)
            {
                StopAutoConnectPeriodicTask();
            }
            else
            {
                await AutoConnectToSetTarget(notification.Retry, true);
                AutoConnectingPaused = false;
            }
        }

        /// <summary>
        /// This is the last gate before connecting. Permission, trusted Wi-Fi and snooze are
        /// checked again because the periodic task calls this long after the entry-point checks.
        /// </summary>
        private async Task Connect(string autoActionType, bool retry = false)
        {
            if (!await _connectionPermissionChecker.IsUserAllowedToConnect() ||
                _currentNetwork.IsWifiTrusted() || _snoozed)
            {
                return;
            }

            _log.Info($"Trying to connect to specified auto-connect target. ActionType: ${autoActionType}  Snoozed: {_snoozed} Retry: ${retry}");
            var connectParameters = new UiConnectParameters();
            var vpnProtocolFromSettings = _settingsManager.GetVpnProtocol();
            var autoConnectTargetQuery = _settingsManager.GetAutoConnectServerQuery();
            var isAutoConnectFastest = _settingsManager.GetAutoConnectFastest();
            // There are three target cases. A saved query without a specific server gives a
            // query-based connect. A non-zero server id that the picker finds gives a direct
            // server connect. Anything else, including fastest, id 0 or an id the picker does not
            // find, falls back to QuickConnect by protocol.
            if (!isAutoConnectFastest && !autoConnectTargetQuery.SpecificServerID.HasValue)
            {
                connectParameters.Query = autoConnectTargetQuery;
                UpdateConnectToCategoryParameters(connectParameters.Query, connectParameters);

                _log.Info($"Autoconnect to target: {autoConnectTargetQuery.ServerGroup}");
            }
            else if (!isAutoConnectFastest &&
                     autoConnectTargetQuery.SpecificServerID.HasValue &&
                     autoConnectTargetQuery.SpecificServerID.Value != 0 &&
                     await _serverPicker.GetServerById(autoConnectTargetQuery.SpecificServerID.Value) is
                     { } serverDescription)
            {
                connectParameters.DirectServerToConnect = serverDescription;
                connectParameters.ConnectionType = ConnectionType.SpecificServer;

                // For the OnionOverVPN group, the query carries only the group and the type
                // becomes OnionOverVpn. The direct server stays set.
                if (autoConnectTargetQuery.ServerGroup == ServerGroup.OnionOverVPN)
                {
                    connectParameters.Query = new VpnServerQuery(null, autoConnectTargetQuery.ServerGroup, null, null, null);
                    connectParameters.ConnectionType = ConnectionType.OnionOverVpn;
                }

                _log.Info("Autoconnect to specific server");
            }
            else
            {
                connectParameters.ConnectionType = ConnectionType.QuickConnect;
                connectParameters.Query = new VpnServerQueryBuilder()
                    .OfVpnProtocol(vpnProtocolFromSettings)
                    .OfServerGroupByProtocol(vpnProtocolFromSettings)
                    .Build();

                _log.Info("Auto-connecting using QuickConnect");
            }

            // ConnectionFromPause is true only for the first literal, the one
            // AutoConnectToSetTarget picks for pause without retry.
            connectParameters.AnalyticsData = new AnalyticsData
            {
                ConnectionAnalyticType = ConnectionAnalyticType.AutoActive,
                AutoConnectRetry = retry,
                CustomAnalyticName = autoActionType,
                ConnectionFromPause = autoActionType == "791nwic138"
            };
            await _uiVpnConnection.Connect(connectParameters);
        }

        /// <summary>
        /// Picks the connection type from the query's group and location. For groups other than P2P
        /// and Standard: a city gives CategoryToCity, else a country gives CategoryToCountry, else
        /// CategoryToServerGroup. For P2P or Standard: a city gives CityQuickConnect, a country
        /// gives CountryQuickConnect, and neither leaves QuickConnect. City wins when both are set.
        /// </summary>
        private void UpdateConnectToCategoryParameters(
            VpnServerQuery serverQuery,
            UiConnectParameters connectParameters)
        {
            connectParameters.ConnectionType = ConnectionType.QuickConnect;
            if (serverQuery.ServerGroup != ServerGroup.P2P &&
                serverQuery.ServerGroup != ServerGroup.Standard)
            {
                if (serverQuery.CityId != null)
                {
                    connectParameters.ConnectionType = ConnectionType.CategoryToCity;
                }
                else if (serverQuery.CountryId != null)
                {
                    connectParameters.ConnectionType = ConnectionType.CategoryToCountry;
                }
                else
                {
                    connectParameters.ConnectionType = ConnectionType.CategoryToServerGroup;
                }
            }
            else 
            {
                if (serverQuery.CityId != null)
                {
                    connectParameters.ConnectionType = ConnectionType.CityQuickConnect;
                }
                else if (serverQuery.CountryId != null)
                {
                    connectParameters.ConnectionType = ConnectionType.CountryQuickConnect;
                }
            }
        }

        public async Task HandleAsync(EnableAutoConnectMessage message, CancellationToken cancellationToken)
        {
            await AutoConnectToSetTarget();
        }

        /// <summary>
        /// Stops the task first so the running flag is cleared before the task object is disposed.
        /// </summary>
        public void Dispose()
        {
            StopAutoConnectPeriodicTask();
            _connectedOnUntrustedTask.Dispose();
        }
    }
}
