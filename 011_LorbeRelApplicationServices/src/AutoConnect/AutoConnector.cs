/*
 * Runs a periodic task, every 20 seconds, that keeps requesting a VPN connection to the preferred
 * location while auto-connect applies. AutoConnectToSetTarget and the suspend-state handler start
 * the task; each tick re-checks the resolver, the login, the VPN state and the meshnet state
 * before calling Connect, which publishes LegacyConnectionRequested. _periodicTaskRunning prevents
 * a second start, and _snoozed blocks both starting and connecting. VPN errors, snooze changes and
 * suspend changes stop or restart the task. Once started, the task stops only through
 * StopAutoConnectPeriodicTask, called from those handlers, from Dispose or from a tick that finds
 * auto-connect no longer applies.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.CurrentNetwork;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Application.Services.WiFi;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Models.Meshnet;
using IUiConnectionParametersBuilder = BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IUiConnectionParametersBuilder;

namespace LorbeRel.Application.Services.AutoConnect;

public class AutoConnector :
    IAutoConnector,
    IEventHandler<VpnManagerErrorOccurred>,
    IEventHandler<SnoozeStateChanged>,
    IEventHandler<AutoConnectSuspendedStateChanged>
{
    /// <summary>
    /// Analytics names. AutoWifi is used when TrustedNetwork is selected and AutoWifisec otherwise;
    /// AutoAfterSnooze is used when resuming from snooze without a retry.
    /// </summary>
    private const string _autoWifi = "AutoWifi";
    private const string _autoWifiSec = "AutoWifisec";
    private const string _autoAfterSnooze = "AutoAfterSnooze";

    private static readonly TimeSpan _connectOnUntrustedInterval = TimeSpan.FromSeconds(20);

    private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;
    private readonly IPeriodicTask _connectedOnUntrustedTask;
    private readonly IConnectionPermissionChecker _connectionPermissionChecker;
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetService _meshnetService;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IPreferredLocationResetter _preferredLocationResetter;
    private readonly IWiFiObserver _wiFiObserver;
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IUiConnectionParametersBuilder _uiConnectionParametersBuilder;
    private readonly ILogger _log;

    /// <summary>
    /// True from just before the task is started until just after it is stopped. It is the only
    /// guard against starting the task twice.
    /// </summary>
    private bool _periodicTaskRunning;
    /// <summary>
    /// Recomputed on every snooze change, and checked both before starting the task and inside
    /// Connect.
    /// </summary>
    private bool _snoozed;

    public AutoConnector(
        IPeriodicTaskFactory periodicTaskFactory,
        IConnectionPermissionChecker connectionPermissionChecker,
        IAutoConnectResolver autoConnectResolver,
        IEventFacade eventFacade,
        IAutoConnectPersistedSettings autoConnectPersistedSettings,
        IMeshnetService meshnetService,
        IVpnConnectionStateService vpnConnectionStateService,
        IPreferredLocationResetter preferredLocationResetter,
        IWiFiObserver wiFiObserver,
        ICurrentNetwork currentNetwork,
        IUiConnectionParametersBuilder uiConnectionParametersBuilder,
        ILogger<AutoConnector> log)
    {
        _autoConnectPersistedSettings = autoConnectPersistedSettings;
        _connectedOnUntrustedTask = periodicTaskFactory.Create(_connectOnUntrustedInterval);
        _connectionPermissionChecker = connectionPermissionChecker;
        _autoConnectResolver = autoConnectResolver;
        _eventFacade = eventFacade;
        _meshnetService = meshnetService;
        _vpnConnectionStateService = vpnConnectionStateService;
        _preferredLocationResetter = preferredLocationResetter;
        _wiFiObserver = wiFiObserver;
        _currentNetwork = currentNetwork;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _log = log;
    }

    /// <summary>
    /// Within this class it is only ever reset to false, after a snooze ends. While it is true,
    /// snoozing does not set _snoozed.
    /// </summary>
    public bool AutoConnectingPaused { get; private set; }

    public TimeSpan ReconnectDuration { get; private set; }

    public async Task AutoConnectToSetTarget(bool retry = false, bool pause = false)
    {
        var shouldAutoConnect = await _autoConnectResolver.ShouldAutoConnect();

        _log.LogInformation(
            @"Auto-connect to set target. Parameter shouldAutoConnect: {shouldAutoConnect}",
            shouldAutoConnect);

        if (shouldAutoConnect &&
            await _connectionPermissionChecker.IsUserAllowedToConnect() &&
            !_snoozed)
        {
            // For example, retry false with pause true gives AutoAfterSnooze; any retry falls back
            // to the key derived from the saved types.
            var analyticsKey =
                !retry && pause
                    ? _autoAfterSnooze
                    : await GetAnalyticsConst();
            // If the task is already running, this key and the retry flag are ignored, and the
            // running task keeps the values it was started with.
            await StartAutoConnectPeriodicTask(analyticsKey, retry);
        }
    }

    public void StopAutoConnecting()
    {
        StopAutoConnectPeriodicTask();
    }

    public bool IsAutoConnectPeriodicTaskRunning()
    {
        return _periodicTaskRunning;
    }

    public Task Handle(VpnManagerErrorOccurred notification, CancellationToken token)
    {
        // An error after an established connection to an exit node counts as an interruption and
        // leaves the task running; any other error stops it.
        var isConnectionInterrupted = notification.WasConnectionEstablished &&
                                      notification.ServerDescription.ServerConnectRelatedInfo.IsExitNode;

        if (_periodicTaskRunning && !isConnectionInterrupted)
        {
            StopAutoConnectPeriodicTask();
        }

        return Task.CompletedTask;
    }

    public async Task Handle(SnoozeStateChanged notification, CancellationToken token)
    {
        // Updated before the auto-connectable check, so the flag changes even when the handler
        // returns early.
        _snoozed = notification.Snoozed && !AutoConnectingPaused;
        if (!await _autoConnectResolver.IsNetworkAutoConnectable())
        {
            return;
        }

        if (notification.Snoozed)
        {
            StopAutoConnectPeriodicTask();
        }
        else if (!notification.Snoozed && !notification.IsAborted)
        {
            // _snoozed was cleared above, so the start is not blocked. pause is true, so without a
            // retry the analytics key becomes AutoAfterSnooze.
            await AutoConnectToSetTarget(notification.Retry, true);

            AutoConnectingPaused = false;
        }
    }

    public void Dispose()
    {
        // Stopping before disposing clears the running flag along with the task.
        StopAutoConnectPeriodicTask();
        _connectedOnUntrustedTask.Dispose();
    }

    private async Task Connect(string autoActionType, bool retry = false)
    {
        // Re-checked at each attempt, because permission, trusted Wi-Fi or snooze can change
        // between ticks.
        if (!await _connectionPermissionChecker.IsUserAllowedToConnect()
            || (_wiFiObserver.CurrentWifiProperties.IsWifiTrusted && _currentNetwork.IsConnectedToWifi)
            || _snoozed)
        {
            return;
        }

        _log.LogInformation(
            "Trying to connect to specified auto-connect target. ActionType: ${autoActionType}  Snoozed: {_snoozed} Retry: ${retry}",
            autoActionType,
            _snoozed,
            retry);

        var isAutoAfterSnooze = autoActionType == _autoAfterSnooze;

        var analyticsData = new ConnectAnalyticsData
        {
            Origin = ConnectOrigin.AutoConnect,
            AutoConnectRetry = retry,
            CustomAnalyticName = autoActionType,
            ConnectionFromPause = isAutoAfterSnooze,
            AutoPause = isAutoAfterSnooze
        };

        // The dedicated IP and dedicated server settings are validated before connection
        // parameters are built from the preferred location.
        await _preferredLocationResetter.EnsureDedicatedIpSettingsAreValid();
        await _preferredLocationResetter.EnsureDedicatedServerSettingsAreValid();

        var uiConnectParameters =
            await _uiConnectionParametersBuilder.BuildFromPreferredLocationSettings(analyticsData, retry);

        await _eventFacade.PublishAsync(
            new LegacyConnectionRequested(uiConnectParameters),
            CancellationToken.None);
    }

    public async Task Handle(AutoConnectSuspendedStateChanged notification, CancellationToken cancellationToken)
    {
        // On resume, the task starts without its own resolver check; the first tick stops it if
        // auto-connect no longer applies. The published AutoConnectChanged carries the running
        // flag as it stands right after the start.
        if (!notification.SuspendAutoConnect && !IsAutoConnectPeriodicTaskRunning())
        {
            var analyticKey = await GetAnalyticsConst();
            await StartAutoConnectPeriodicTask(analyticKey);
            var isAutoConnectable = await _autoConnectResolver.IsNetworkAutoConnectable();
            var isConnectedAlreadyToTrustedNetwork =
                _wiFiObserver.CurrentWifiProperties.IsWifiTrusted && _currentNetwork.IsConnectedToWifi;

            await _eventFacade.PublishAsync(
                new AutoConnectChanged(
                    isAutoConnectable,
                    isConnectedAlreadyToTrustedNetwork,
                    _periodicTaskRunning),
                cancellationToken);
        }
        else if (notification.SuspendAutoConnect && IsAutoConnectPeriodicTaskRunning())
        {
            StopAutoConnectPeriodicTask();
        }
    }

    private async Task StartAutoConnectPeriodicTask(string analyticsKey = _autoWifi, bool retry = false)
    {
        // Repeated starts are no-ops while the flag is set.
        if (_periodicTaskRunning)
        {
            return;
        }

        _periodicTaskRunning = true;
        _log.LogInformation("Starting AutoConnectPeriodicTask");

        _connectedOnUntrustedTask.Start(async ct =>
        {
            var shouldAutoConnect = await _autoConnectResolver.ShouldAutoConnect();

            var isVpnWorkingOrTryingToConnect =
                _vpnConnectionStateService.VpnState == VpnState.Connected ||
                _vpnConnectionStateService.VpnState == VpnState.Connecting ||
                _vpnConnectionStateService.VpnState == VpnState.Waiting;

            var meshnetState = await _meshnetService.GetMeshnetState();
            _log.LogInformation(
                @"Got Meshnet state for autoconnect: {meshnetState} ",
                meshnetState);

            var isMeshnetRateKill = meshnetState == MeshnetState.RateKill;
            var isUserLoggedIn = _connectionPermissionChecker.IsUserLoggedIn();
            // The task stops itself once auto-connect no longer applies or the user is logged out.
            // Later starts have to come from outside the task.
            if (!shouldAutoConnect || !isUserLoggedIn)
            {
                _log.LogInformation(
                    @"Stopping from Task itself AutoConnectPeriodicTask. Parameters shouldAutoConnect: {shouldAutoConnect}; UserIsLoggedIn {userIsLoggedIn}",
                    shouldAutoConnect,
                    isUserLoggedIn);
                StopAutoConnectPeriodicTask();
                return;
            }
            _log.LogInformation(
                "Executing AutoConnectPeriodicTask. Parameters isConnectedOrTryingToConnect: {isConnectedOrTryingToConnect}",
                isVpnWorkingOrTryingToConnect);
            // While the VPN is connected, connecting or waiting, or the meshnet state is RateKill,
            // the tick does nothing and the task stays alive for the next interval.
            if (isVpnWorkingOrTryingToConnect || isMeshnetRateKill)
            {
                return;
            }

            await Connect(analyticsKey, retry);
        }, true);
    }

    private void StopAutoConnectPeriodicTask()
    {
        _log.LogInformation("Stopping AutoConnectPeriodicTask");
        // The task is stopped before the flag is cleared.
        _connectedOnUntrustedTask.Stop();
        _periodicTaskRunning = false;
    }

    private async Task<string> GetAnalyticsConst()
    {
        var selectedAutoConnectType = await _autoConnectPersistedSettings.GetSelectedAutoConnectTypes();
        // Any stored selection containing TrustedNetwork maps to AutoWifi, including one that also
        // holds other types.
        return selectedAutoConnectType.Contains(AutoConnectType.TrustedNetwork)
            ? _autoWifi
            : _autoWifiSec;
    }
}
