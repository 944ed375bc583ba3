/*
 * Turns Meshnet on and off for user actions, API events and periodic synchronization, and keeps
 * the saved IsMeshnetEnabled setting in step with the result. Start and Stop share one static
 * semaphore across every instance, and each ends by publishing the service's Meshnet state. Start
 * also sends a VPN reconnect request if the MeshnetConnectAfterEnablingMesh handler recorded one.
 * Synchronize reads the setting, availability and the post-quantum option, then calls Start or
 * Stop. Before turning on, Start asks AllowedToEnableSilently about the VPN connection and the
 * adapter; that answer gates silent starts and picks the argument for SetAndTurnOnDalroFen after a
 * success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.UIServices.Meshnet;

public class MeshnetStateController : IMeshnetStateController,
    IEventHandler<MeshnetConnectAfterEnablingMesh>,
    IEventHandler<MeshnetDisableFromApi>,
    IEventHandler<MeshnetEnableFromApi>
{
    /// <summary>
    /// Compared with the ErrorCode of a turn-on result in both result handlers. A match turns the
    /// saved enable setting off instead of leaving it on.
    /// </summary>
    private const int DeviceLimitReachedErrorCode = 101120;

    /// <summary>
    /// Static with a count of one, so Start and Stop run one at a time across every instance of
    /// this class. SemaphoreSlim is not reentrant, so nothing that runs while it is held may call
    /// Start or Stop.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new(initialCount: 1, maxCount: 1);
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IMeshnetService _service;
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly IMeshnetDemandResolver _demandResolver;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly IMeshnetErrorInformer _errorInformer;
    private readonly ILogger _logger;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly INetworkAdaptersClient _networkAdapters;
    private readonly IMeshnetSettingsManager _meshnetSettings;
    private readonly IMeshnetServiceClient _serviceClient;
    /// <summary>
    /// Set by the MeshnetConnectAfterEnablingMesh handler and cleared by ConnectToVpnIfNeeded,
    /// which runs at the end of every Start call whatever its outcome.
    /// </summary>
    private bool _shouldConnectToVpnAfterEnablingMeshnet;
    /// <summary>
    /// Null until the first Synchronize gets past its guards. ShouldMeshnetBeShownHandler seeds it
    /// with the first value it sees and afterwards compares each new value against it.
    /// </summary>
    private bool? _shouldBeShownCache = null;

    public MeshnetStateController(IAppSettingsManager appSettingsManager,
        IMeshnetService service,
        IMeshnetAvailabilityChecker availabilityChecker,
        IEventFacade eventFacade,
        IMeshnetDemandResolver demandResolver,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        IMeshnetErrorInformer errorInformer,
        IServiceHealthChecker serviceHealthChecker,
        IVpnConnectionService vpnConnectionService,
        ILoggerFactory loggerFactory,
        INetworkAdaptersClient networkAdapters,
        IMeshnetSettingsManager meshnetSettings,
        IMeshnetServiceClient serviceClient)
    {
        _serviceClient = serviceClient;
        _service = service;
        _appSettingsManager = appSettingsManager;
        _availabilityChecker = availabilityChecker;
        _eventFacade = eventFacade;
        _demandResolver = demandResolver;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _errorInformer = errorInformer;
        _serviceHealthChecker = serviceHealthChecker;
        _vpnConnectionService = vpnConnectionService;
        _networkAdapters = networkAdapters;
        _meshnetSettings = meshnetSettings;
        _logger = loggerFactory.CreateLogger<MeshnetStateController>();
    }

    public async Task<MeshnetState> GetMeshnetState()
    {
        return await _service.GetMeshnetState();
    }

    /// <summary>
    /// userRequested chooses between two paths. The user path saves the setting, asks for demands
    /// and reports errors. The silent path only acts on the state the service reports.
    /// analyticFromReference is only passed on to the demand check.
    /// </summary>
    public async Task Start(bool userRequested = false, string analyticFromReference = "")
    {
        try
        {
            _logger.LogInformation("Meshnet Start executed");
            await _semaphore.WaitAsync();
            
            // When the service is not fully ready, nothing is turned on. A user request still
            // saves the setting as on, so a later Synchronize, which starts Meshnet when that
            // setting is on, can act on it; a silent request leaves the setting alone. The finally
            // block still runs.
            if (_serviceHealthChecker.LastServiceStatus != ServiceStatus.AllChannelsReady)
            {
                if (userRequested)
                {
                    _logger.LogInformation(
                        "Service not ready - persisting Meshnet enable intent; will start when service reaches AllChannelsReady");
                    ChangeMeshnetEnableSetting(true);
                }
                else
                {
                    _logger.LogInformation("Cannot start meshnet - service is not running");
                }

                return;
            }

            if (userRequested)
            {
                _logger.LogInformation("User requested Meshnet start");
                // The setting is saved before the demands are checked. If the user then declines
                // them, the setting is turned off again.
                ChangeMeshnetEnableSetting(true);

                if (!await _demandResolver.UserAcceptedAllDemands(analyticFromReference))
                {
                    _logger.LogInformation("Meshnet demanders not accepted. Returning");
                    ChangeMeshnetEnableSetting(false);
                    return;
                }

                // On this path the availability does not block turning on, even when it is
                // NotAllowed. It only decides the argument given to SetAndTurnOnDalroFen after a
                // successful result.
                var adapterAvailability = await AllowedToEnableSilently();
                MeshnetTurnOnResult turnOnResult = await _service.TurnOnMeshnet();
                await HandleUserTurnOnResult(turnOnResult, adapterAvailability);
                return;
            }

            _logger.LogInformation("Silent startup requested");
            // The state is read once here. Off leads to a possible silent turn-on, On leads to a
            // refresh, and any other state leads to neither.
            MeshnetState state = await _service.GetMeshnetState();
            
            if (state == MeshnetState.Off)
            {
                var adapterAvailability = await AllowedToEnableSilently();
                // NotAllowed stops a silent start whatever the setting says. Availability is
                // checked before the setting, so it is computed whenever the state is Off.
                if (adapterAvailability != MeshnetAdapterAvailability.NotAllowed)
                {
                    if (_appSettingsManager.Get().IsMeshnetEnabled)
                    {
                        _logger.LogInformation("Starting silent meshnet startup");
                        MeshnetTurnOnResult turnOnResult = await _service.TurnOnMeshnet();
                        await HandleSilentTurnOnResult(turnOnResult, adapterAvailability);
                    }
                }
                else
                {
                    _logger.LogInformation("Silent meshnet startup not allowed");
                }
            }

            // This still compares the state read before the Off branch, so a Meshnet just turned
            // on above is not also refreshed in the same call.
            if (state == MeshnetState.On)
            {
                _logger.LogInformation("Refreshing Meshnet");
                await _meshnetServiceRefresher.Refresh();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to start Meshnet");
        }
        finally
        {
            // This runs on every path, including early returns and failures, so a pending
            // reconnect request is used up after any Start attempt. It runs while the semaphore is
            // still held, and a failing reconnect still releases it.
            try
            {
                await ConnectToVpnIfNeeded();
            }
            finally
            {
                // PublishState catches its own exceptions, so once this point runs the release
                // after it is always reached.
                await PublishState();
                _semaphore.Release();
            }
        }
    }

    /// <summary>
    /// Returns early, without the semaphore and without publishing state, when Meshnet is already
    /// Off, unless the call is user-requested or forced. For example, Synchronize with the setting
    /// off and forceStop false ends here while the state is Off.
    /// </summary>
    public async Task Stop(string reason, bool userRequested = false, bool forceStop = false)
    {
        if (await GetMeshnetState() == MeshnetState.Off && !userRequested && !forceStop)
        {
            return;
        }

        try
        {
            await _semaphore.WaitAsync();

            var serviceStatus = _serviceHealthChecker.LastServiceStatus;
            // Besides a fully ready service, a service that is expected to go down still gets the
            // disable call. Any other status skips it, though the state is still published in
            // finally.
            if (serviceStatus != ServiceStatus.AllChannelsReady && serviceStatus != ServiceStatus.StopRequestedExpectDown)
            {
                _logger.LogInformation("Meshnet already stopped - LorbeRel service not running");
                return;
            }

            MeshnetReturnStatus statusFromDisableMesh = await _service.DisableMesh(reason);
            // Only a user-requested, successful, unforced stop turns the saved setting off. Stops
            // from Synchronize pass userRequested false, so they disable Meshnet but keep the
            // setting as it was.
            if (userRequested &&
                statusFromDisableMesh == MeshnetReturnStatus.Success &&
                forceStop == false)
            {
                // Ordinal, case-sensitive match against the reason string passed by the
                // MeshnetDisableFromApi handler, so only API-driven disables publish
                // MeshnetCleanupKeysNeeded.
                if (string.Equals(reason, "From api"))
                {
                    // Not awaited, so the stop does not wait for the handlers of the cleanup
                    // event.
                    _eventFacade.PublishAsync(new MeshnetCleanupKeysNeeded()).SafeIgnore(_logger);
                }

                ChangeMeshnetEnableSetting(false);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to stop Meshnet");
        }
        finally
        {
            await PublishState();
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Brings Meshnet in line with the saved setting. It does nothing while the user is still
    /// answering demands, or while the multi-OS-user check reports its condition as active.
    /// </summary>
    public async Task Synchronize(bool forceStop = false)
    {
        if (_demandResolver.UserIsInProcessAcceptingDemands)
        {
            _logger.LogInformation("Meshnet synchronize returning because of demanders");
            return;
        }
        if (await _meshnetSettings.IsMultiOsUsersActiveAndSettingEnabled())
        {
            _logger.LogInformation("Meshnet synchronize returning because windows multi users demands not met");
            return;
        }

        var isMeshnetSettingEnabled = _appSettingsManager.Get().IsMeshnetEnabled;
        // The shown-or-hidden check runs on every Synchronize that gets past the guards, before
        // the start or stop decision.
        ShouldMeshnetBeShownHandler(_availabilityChecker.ShouldMeshnetBeShown());

        // With the setting on and forceStop false, Start is tried only when Meshnet is available
        // and post-quantum cryptography is off; otherwise this branch neither starts nor stops.
        // With the setting off, or forceStop true, Stop always runs.
        if (isMeshnetSettingEnabled && forceStop == false)
        {
            var meshnetIsAvailable = await _availabilityChecker.IsAvailable();
            var postQuantumCryptographyIsEnabled = _appSettingsManager.Get().PostQuantumCryptographyEnabled;

            if (meshnetIsAvailable && !postQuantumCryptographyIsEnabled)
            {
                _logger.LogInformation(
                    "Meshnet start triggered. MeshnetSetting: {isMeshnetSettingEnabled}",
                    isMeshnetSettingEnabled);
                // Called without userRequested, so Start takes the silent path.
                await Start();
            }
        }
        else
        {
            _logger.LogInformation(
                "Meshnet stop triggered. MeshnetSetting: {isMeshnetSettingEnabled} ForceStop: {forceStop} Is post quantum enabled {postQuantum}",
                isMeshnetSettingEnabled,
                forceStop,
                _appSettingsManager.Get().PostQuantumCryptographyEnabled);
            // With forceStop true, Stop goes on to the disable call even when the state is already
            // Off.
            await Stop("From synchronize", forceStop: forceStop);
        }
    }

    public async Task ShowMultiWindowsUsersPopUpIfNeeded()
    {
        await _demandResolver.MultiUserDemandAgreedToFix();
    }

    public async Task Handle(MeshnetConnectAfterEnablingMesh message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Reconnect flag is set. After trying to enable Meshnet, reconnect will start");
        // Only records the request. The reconnect is published at the end of the next Start,
        // whether or not Meshnet turned on.
        _shouldConnectToVpnAfterEnablingMeshnet = true;
        await Task.CompletedTask;
    }

    public async Task Handle(MeshnetDisableFromApi message, CancellationToken cancellationToken)
    {
        // userRequested true makes Stop run even when Meshnet is Off. After a successful disable,
        // it turns the setting off and, because of this reason string, publishes
        // MeshnetCleanupKeysNeeded.
        await Stop("From api", userRequested: true);
    }

    public async Task Handle(MeshnetEnableFromApi message, CancellationToken cancellationToken)
    {
        // Silent start: Meshnet is only turned on here when the state is Off, the adapter check
        // allows it and the saved setting is already on.
        await Start();
    }

    /// <summary>
    /// Success saves the setting as on and configures the adapter. The device-limit error turns the
    /// setting off, and any other failure keeps the setting as it was. Every failure logs the same
    /// warning.
    /// </summary>
    private async Task HandleSilentTurnOnResult(MeshnetTurnOnResult turnOnResult,
        MeshnetAdapterAvailability adapterAvailability)
    {
        _logger.LogInformation("Handling silent meshnet turn on result");

        if (turnOnResult.TurnOnStatus == MeshnetReturnStatus.Success)
        {
            ChangeMeshnetEnableSetting(true);
            _logger.LogInformation("Meshnet turned on by periodic worker in background");
            // Uses the availability that was computed before TurnOnMeshnet was called.
            await _service.SetAndTurnOnDalroFen(adapterAvailability == MeshnetAdapterAvailability.PreferReady);
            return;
        }

        if (turnOnResult.ErrorCode == DeviceLimitReachedErrorCode)
        {
            _logger.LogInformation("Can't enable meshnet silently. Maximum machine count reached");
            ChangeMeshnetEnableSetting(false);
        }

        _logger.LogWarning("Unable to silently turn on Meshnet feature");
    }

    /// <summary>
    /// Start has already saved the setting as on. ValidateIfSuccess is told whether the error is
    /// the device limit. When it rejects the result, only the device-limit case turns the setting
    /// back off, and any other failure leaves it on.
    /// </summary>
    private async Task HandleUserTurnOnResult(MeshnetTurnOnResult turnOnResult,
        MeshnetAdapterAvailability adapterAvailability)
    {
        if (!_errorInformer.ValidateIfSuccess(
                turnOnResult.TurnOnStatus,
                MeshnetErrorType.Unknown,
                turnOnResult.ErrorCode == DeviceLimitReachedErrorCode))
        {
            if (turnOnResult.ErrorCode == DeviceLimitReachedErrorCode)
            {
                ChangeMeshnetEnableSetting(enabled: false);
            }

            return;
        }

        // A result the validator accepts that is not Success skips the adapter step.
        if (turnOnResult.TurnOnStatus == MeshnetReturnStatus.Success)
        {
            await _service.SetAndTurnOnDalroFen(
                adapterAvailability == MeshnetAdapterAvailability.PreferReady);
        }
    }

    /// <summary>
    /// Saves and announces the value even when it already matches. The announcement is not awaited.
    /// </summary>
    private void ChangeMeshnetEnableSetting(bool enabled)
    {
        _appSettingsManager.Save((SettingsDto s) => { s.IsMeshnetEnabled = enabled; });

        _eventFacade.PublishAsync(new IsMeshnetEnabledSettingSave());
    }

    /// <summary>
    /// Decides whether a silent start may go ahead and how the adapter is set up afterwards. For
    /// example, Disconnected, or connected with a known protocol other than PostQuantum, gives
    /// NeedsReset. Connected with PostQuantum or with an unknown protocol falls through to the
    /// adapter check, which gives PreferReady when the adapter is ready and NotAllowed otherwise.
    /// </summary>
    private async Task<MeshnetAdapterAvailability> AllowedToEnableSilently()
    {
        var connectionStatus = await _vpnConnectionService.Status();
        var connectionState = connectionStatus.State;
        var vpnProtocol = connectionStatus.Description.ServerConnectRelatedInfo.CurrentVpnProtocol;

        // && binds tighter than ||, so this reads as: Disconnected, or (protocol known and not
        // PostQuantum).
        if (connectionState == VpnState.Disconnected || vpnProtocol != null && vpnProtocol != VpnProtocol.PostQuantum)
        {
            _logger.LogInformation(
                "Meshnet can be started silently. ConnectionState {connectionStatus} Protocol {currentVpnProtocol}",
                connectionStatus, vpnProtocol);
            // NeedsReset passes false to SetAndTurnOnDalroFen, and PreferReady passes true.
            return MeshnetAdapterAvailability.NeedsReset;
        }

        if (await AdapterReadyForMeshnet())
        {
            _logger.LogInformation(
                "Meshnet can be started silently because adapter already preconfigured. ConnectionState {connectionStatus} NeedToReconnect {currentVpnProtocol}",
                connectionStatus, vpnProtocol);
            return MeshnetAdapterAvailability.PreferReady;
        }

        _logger.LogInformation(
            "Meshnet silent enable cannot be executed. ConnectionState {connectionStatus} Protocol {currentVpnProtocol}",
            connectionStatus, vpnProtocol);
        return MeshnetAdapterAvailability.NotAllowed;
    }

    private async Task<bool> AdapterReadyForMeshnet()
    {
        // Only the three Up-and-matching states count as ready. Every other state, including
        // values not listed, gives false.
        var currentValsaliaAdapterState = await _networkAdapters.GetValsaliaAdapterState();

        return currentValsaliaAdapterState switch
        {
            ValsaliaAdapterState.UpAndMatchingValsaliaName => true,
            ValsaliaAdapterState.UpAndMatchingDeviceAlias => true,
            ValsaliaAdapterState.UpAndMatchingAdapterDescription => true,
            _ => false
        };
    }

    private async Task ConnectToVpnIfNeeded()
    {
        if (_shouldConnectToVpnAfterEnablingMeshnet)
        {
            // Cleared before publishing, so a failing publish does not leave the request pending
            // for the next Start.
            _shouldConnectToVpnAfterEnablingMeshnet = false;
            _logger.LogInformation("Trying to reconnect after trying to enable Meshnet");
            await _eventFacade.PublishAsync(new LegacyReconnectRequested(VpnReconnectRequested.Default));
        }
    }

    /// <summary>
    /// The service's state after a start or stop, as MeshnetStateEvent and MeshnetStateChanged
    /// (the side panel's state), whatever the start or stop did.
    /// </summary>
    private async Task PublishState()
    {
        // Exceptions are logged and not rethrown, which lets the finally blocks in Start and Stop
        // reach the semaphore release.
        try
        {
            var state = await _serviceClient.GetMeshnetStateAndNotify();
            await _eventFacade.PublishAsync(new MeshnetStateChanged(state, false));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to publish the Meshnet state");
        }
    }

    /// <summary>
    /// The first call only seeds the cache and publishes nothing. For example, a first call with
    /// true stores true; a later false publishes ShouldMeshnetBeShownChanged and stores false;
    /// another false then publishes nothing.
    /// </summary>
    private void ShouldMeshnetBeShownHandler(bool shouldBeShown)
    {
        _shouldBeShownCache ??= shouldBeShown;

        if (_shouldBeShownCache != shouldBeShown)
        {
            _eventFacade.PublishAsync(new ShouldMeshnetBeShownChanged()).SafeIgnore(_logger);
            _shouldBeShownCache = shouldBeShown;
        }
    }
}
