/*
 * Turns Meshnet on and off for the signed-in user and answers state queries. TurnOnMeshnet runs a
 * fixed sequence: it decides whether adapter startup is delayed, registers the machine, enables
 * the adapter, refreshes the private key, fetches the mesh map and sets up the mesh. It then
 * starts NAT traversal and DalroFen on background tasks that are not awaited. Any exception in
 * that sequence leads to DisableMesh rolling the mesh back, followed by an error result. A shared
 * CancellationTokenSource links the two paths: DisableMesh cancels it to stop a pending DalroFen
 * start, and TurnOnMeshnet replaces a cancelled one before it starts again. Lost authentication,
 * logout and a cleanup request all end in CleanupKeys.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Models.Functional;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Core;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Vpn;
using static LorbeRel.Application.UIServices.Meshnet.Service.MeshnetValidatedExecution;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Enums;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;
using MeshnetValidatedExecution = LorbeRel.Application.UIServices.Meshnet.Service.MeshnetValidatedExecution;

namespace LorbeRel.Application.UIServices.Meshnet;

public class MeshnetService : IMeshnetService
    , IEventHandler<UserUnauthenthicated>
    , IHandleMessage<LogoutNotification>
    , IEventHandler<MeshnetCleanupKeysNeeded>
{
    private readonly IMeshnetManager _meshnetManager;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly ILogger _logger;
    private readonly IDalroFenServiceApp _dalroFenService;
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _settingsManager;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IMeshnetServiceClient _serviceClient;
    private readonly ICurrentUser _currentUser;
    private readonly INetworkAdaptersClient _networkAdaptersClient;
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Token handed to DalroFen Start. DisableMesh cancels it, and ResetDalroFenCancellationToken
    /// replaces it only once it is cancelled, so each start after a disable gets a fresh,
    /// uncancelled token.
    /// </summary>
    private CancellationTokenSource _meshnetFeaturesTurnOnCt = new();

    public MeshnetService(
        IMeshnetManager meshnetManager,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IDalroFenServiceApp dalroFenService,
        IEventFacade eventFacade,
        IAppSettingsManager settingsManager,
        ILoggerFactory loggerFactory,
        IVpnConnectionService vpnConnectionService,
        IMeshnetServiceClient serviceClient,
        ICurrentUser currentUser,
        INetworkAdaptersClient networkAdaptersClient,
        IDeveloperAnalytics developerAnalytics)
    {
        _meshnetManager = meshnetManager;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _dalroFenService = dalroFenService;
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _vpnConnectionService = vpnConnectionService;
        _serviceClient = serviceClient;
        _currentUser = currentUser;
        _networkAdaptersClient = networkAdaptersClient;
        _developerAnalytics = developerAnalytics;
        _logger = loggerFactory.CreateLogger<MeshnetService>();
    }

    /// <summary>
    /// Success is returned once the awaited steps complete. NAT traversal and DalroFen start later
    /// on their own tasks, so their outcome never reaches this result.
    /// </summary>
    public async Task<MeshnetTurnOnResult> TurnOnMeshnet()
    {
        try
        {
            // This must run first. After an earlier DisableMesh the source is already cancelled,
            // and without a new one the DalroFen start below would receive a cancelled token.
            ResetDalroFenCancellationToken();
            var watch = Stopwatch.StartNew();

            _logger.LogInformation("Turning on Meshnet and registering meshnet device");
            // The answer is read before registration because Enable needs it. It is true only when
            // a connected ValsaLia tunnel exists and no valid keys are stored for the user.
            var needToDelayStartup = await StartupNeedsToBeDelayed();
            _logger.LogInformation($"needToDelayStartup resulted in : {needToDelayStartup}");

            // Registration and the mesh map use the overload that takes analytics and returns a
            // bool. On false the method returns early with the repository's error, and since no
            // exception is thrown, the DisableMesh rollback in the catch blocks does not run.
            var registerMachineResponse = await _meshnetDeviceRepository.RegisterMachine();
            if (!MeshnetValidatedExecution.ExecuteWithValidate(
                    registerMachineResponse,
                    MeshnetExceptionType.EnableFail,
                    "Failed to register machine",
                    _developerAnalytics))
            {
                return MeshnetTurnOnResult.Error(
                    registerMachineResponse.Error,
                    registerMachineResponse.ErrorCode);
            }

            _logger.LogInformation("Turning on Meshnet adapter");
            // Enable receives the delay answer computed above, before registration.
            MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.Enable(needToDelayStartup),
                MeshnetExceptionType.EnableFail,
                "Failed to create meshnet adapter");

            _logger.LogInformation("Refresh private key");
            await _meshnetManager.RefreshPrivateKey();

            _logger.LogInformation("Getting meshmap");
            var meshmapResult = await _meshnetDeviceRepository.GetMeshMap();
            if (!MeshnetValidatedExecution.ExecuteWithValidate(
                    meshmapResult,
                    MeshnetExceptionType.EnableFail,
                    "Failed to get Meshnet map",
                    _developerAnalytics))
            {
                // Unlike the registration failure, this error also carries the URL the repository
                // used.
                return MeshnetTurnOnResult.Error(meshmapResult.Error, meshmapResult.ErrorCode, meshmapResult.UsedUrl);
            }
            
            _logger.LogInformation("Setupping meshnet");
            MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.SetupMesh(meshmapResult.Value),
                MeshnetExceptionType.EnableFail,
                "Failed to setup meshnet on enable");

            _logger.LogInformation("Starting up NAT traversal");
            // TurnOnMeshnet does not wait here; the NAT status is only logged whenever StartNat
            // finishes.
            Task.Run(async () =>
        {
                var natTraversalStatus = await _meshnetManager.StartNat();
                _logger.LogInformation("NAT traversal started with status '{natResult}'", natTraversalStatus);
            }).SafeIgnore(_logger);
            
            _logger.LogInformation("Updating Meshnet peers");
            // This is published after the mesh is set up and before the DalroFen task is queued.
            await _eventFacade.PublishAsync(new MeshnetPeersUpdated());

            // This task is also not awaited. SetAndTurnDalroFenOnThread decides whether DalroFen
            // actually starts.
            Task.Run(async () =>
            {
                await SetAndTurnDalroFenOnThread();
            }).SafeIgnore(_logger);
            
            // The elapsed time therefore covers only the awaited steps, not the two background
            // tasks.
            watch.Stop();

            _logger.LogInformation("Turning on Meshnet was successful in {elapsedMilliseconds}ms", watch.ElapsedMilliseconds);

            return MeshnetTurnOnResult.Success();
        }
        catch (MeshnetEnableException e)
        {
            // Both catch blocks call DisableMesh before logging, so a half-finished enable is torn
            // down. The exception's message becomes the error returned to the caller.
            await DisableMesh($"Failed to turn on. Meshnet exception - {e}, Error code - {e.ErrorCode}");
            _logger.LogErrorReport(e, "Failed to turn on Meshnet. Exception - {0}", e.Message);
            return MeshnetTurnOnResult.Error(e.Message, e.ErrorCode);
        }
        catch (Exception e)
        {
            await DisableMesh($"Failed to turn on. Exception - {e}");
            // A non-Meshnet exception is wrapped as EnableFail only for the error report. The
            // caller gets the original message and no error code.
            var exception = new MeshnetException(
                MeshnetExceptionType.EnableFail,
                $"Failed to turn on Meshnet: {e.Message}",
                e);

            _logger.LogErrorReport(exception.StampStackTrace(), "Failed to turn on Meshnet");
            return MeshnetTurnOnResult.Error(e.Message);
        }
    }

    /// <summary>
    /// With the default false this does nothing; only a true argument starts DalroFen with the
    /// shared token.
    /// </summary>
    public async Task SetAndTurnOnDalroFen(bool turnOnDalroFen = false)
    {
        if (turnOnDalroFen)
        {
            await _dalroFenService.Start(_meshnetFeaturesTurnOnCt.Token);
        }
    }
    
    public async Task<MeshnetReturnStatus> DisableMesh(string reason)
    {
        var watch = Stopwatch.StartNew();
        _logger.LogInformation("Disabling Meshnet. Reason for disable - {reason}", reason);
        // Cancelling before Stop signals cancellation to a DalroFen start still running on its
        // background task.
        _meshnetFeaturesTurnOnCt.Cancel();
        // Stop is outside the try, so an exception from it is not turned into
        // MeshnetReturnStatus.Error and reaches the caller.
        await _dalroFenService.Stop();
        try
        {
            // The device cache is cleared before the manager disables the mesh.
            _meshnetDeviceRepository.CleanCache();
            
            var result = MeshnetValidatedExecution.ExecuteWithValidate(
                await _meshnetManager.DisableMesh(),
                MeshnetExceptionType.DisableMeshFailure,
                "Failed to disable Meshnet.");
            
            watch.Stop();

            _logger.LogInformation("Turning off Meshnet was successful in {elapsedMilliseconds}ms", watch.ElapsedMilliseconds);

            return result;
        }
        catch (MeshnetDisableException me)
        {
            _logger.LogErrorReport(me, "Failed to disable Meshnet");
            return MeshnetReturnStatus.Error;
        }
        catch (Exception e)
        {
            var exception = new MeshnetDisableException(
                MeshnetExceptionType.DisableMeshFailure,
                $"Failed to disable Meshnet: {e.Message}",
                e);

            _logger.LogErrorReport(exception.StampStackTrace(), "Failed to disable Meshnet");
            return MeshnetReturnStatus.Error;
        }
    }

    public Task<MeshnetUser> CurrentMeshUser()
    {
        return Task.FromResult(_meshnetDeviceRepository.CurrentMeshnetUser);
    }

    public async Task<MeshnetState> GetMeshnetState()
    {
        try
        {
            // Any failure while reading the state is logged and reported as Off, so IsMeshnetOn
            // treats an unknown state as off.
            return await _meshnetManager.GetMeshnetState(nameof(MeshnetService));
        }
        catch (Exception e)
        {
            var ex = new MeshnetException(
                MeshnetExceptionType.StatusNoSignal,
                $"Failed to reject Failed to get Meshnet state: {e.Message}",
                e);

            _logger.LogErrorReport(ex.StampStackTrace(), "Failed to reject Failed to get Meshnet state");
            return MeshnetState.Off;
        }
    }

    /// <summary>
    /// Failures are logged and swallowed, so the three event handlers below do not throw from here.
    /// </summary>
    public async Task CleanupKeys()
    {
        try
        {
            await _meshnetManager.CleanupKeys();
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to cleanup keys");
        }
    }

    public async Task<bool> IsMeshnetOn()
    {
        var state = await this.GetMeshnetState();
        // The is pattern binds tighter than &&, so this is true only when the state is On or
        // ConnectedOff and the saved setting is enabled. For example, state On with
        // IsMeshnetEnabled false gives false, and state Off gives false whatever the setting.
        return state is MeshnetState.On or MeshnetState.ConnectedOff && _settingsManager.Get().IsMeshnetEnabled;
    }

    /// <summary>
    /// Lost authentication, logout and an explicit cleanup request all lead to the same key
    /// cleanup.
    /// </summary>
    public async Task Handle(UserUnauthenthicated message, CancellationToken cancellationToken)
    {
        await this.CleanupKeys();
    }

    public async Task Handle(LogoutNotification message)
    {
        await this.CleanupKeys();
    }

    public async Task Handle(MeshnetCleanupKeysNeeded needed, CancellationToken cancellationToken)
    {
        await this.CleanupKeys();
    }

    public async Task<bool> StartupNeedsToBeDelayed()
    {
        var vpnStatus = await _vpnConnectionService.Status();
        var connectionState = vpnStatus.State;
        // The protocol is read before the state check, so Description and ServerConnectRelatedInfo
        // are dereferenced even when the tunnel is not connected.
        var currentVpnProtocol = vpnStatus.Description.ServerConnectRelatedInfo.CurrentVpnProtocol;
        if (connectionState != VpnState.Connected)
        {
            _logger.LogInformation($"Do not delay because not connected : {connectionState} ");
            return false;
        }

        // Each early return skips the later checks. For example, a Connected tunnel over another
        // protocol returns false without touching _currentUser or the service client.
        if (currentVpnProtocol is not VpnProtocol.ValsaLia)
        {
            _logger.LogInformation($"Do not delay because not valsalia : {currentVpnProtocol} ");
            return false;
        }

        // This needs _currentUser.User to be set. It is reached only when connected over
        // ValsaLia.
        if (await _serviceClient.ValidKeysExists(_currentUser.User.Id))
        {
            _logger.LogInformation($"Do not delay : {connectionState} VpnProtocol : {currentVpnProtocol}");
            return false;
        }

        return true;
    }

    public Task<string[]> GetWindowsLoggedInUsers()
    {
        return _meshnetManager.GetWindowsLoggedInUsers();
    }

    /// <summary>
    /// DalroFen starts only when the ValsaLia adapter reports Up or UpTaken. Any other state calls
    /// SetAndTurnOnDalroFen with false, which does nothing.
    /// </summary>
    private async Task SetAndTurnDalroFenOnThread()
    {
        var adapterState = await _networkAdaptersClient.GetValsaliaAdapterState();
        if (adapterState is ValsaliaAdapterState.Up or ValsaliaAdapterState.UpTaken)
        {
            await SetAndTurnOnDalroFen(true);
        }
        else
        {
            await SetAndTurnOnDalroFen();
        }
    }

    private void ResetDalroFenCancellationToken()
    {
        // An uncancelled source is kept, so repeated turn-ons without a disable in between share
        // one token.
        if (_meshnetFeaturesTurnOnCt.IsCancellationRequested)
        {
            _meshnetFeaturesTurnOnCt.Dispose();
            _meshnetFeaturesTurnOnCt = new CancellationTokenSource();
        }
    }
}
