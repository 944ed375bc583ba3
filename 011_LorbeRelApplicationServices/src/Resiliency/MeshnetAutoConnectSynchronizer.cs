/*
 * Coordinates reactions to user changes and service status changes across the Meshnet,
 * autoconnect, VPN connection and last-VPN-state handlers. Both entry points run their handlers
 * one after another under one shared async lock, so a user change and a status change never
 * interleave. User changes are bounded by a 30-second wait; status changes wait as long as their
 * cancellation token allows. Within each path the handler order is fixed, and an exception from
 * any handler skips all later handlers.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Startup.Ordering;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Application.Services.Meshnet;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Vpn;
using IAutoConnectPreferencesHandler = LorbeRel.Application.Services.AutoConnect.IAutoConnectPreferencesHandler;
using IOnServiceStatusChange = LorbeRel.Core.Contracts.Interfaces.Startup.IOnServiceStatusChange;

namespace LorbeRel.Application.Services.Resiliency;

public class MeshnetAutoConnectSynchronizer : IOnUserChange, IOnServiceStatusChange, IOrderedStep
{
    /// <summary>
    /// This limits only how long OnUserChanged waits, and it includes the time spent queued for the
    /// lock.
    /// </summary>
    private static readonly TimeSpan _userChangeTimeout = TimeSpan.FromSeconds(30);
    /// <summary>
    /// This lock is shared by both entry points and serializes their handler sequences.
    /// </summary>
    private readonly AsyncLock _asyncLock = new();
    private readonly IMeshnetPreferencesHandler _meshnetPreferencesHandler;
    private readonly IAutoConnectPreferencesHandler _autoConnectPreferencesHandler;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IVpnConnectionAfterRestartService _vpnConnectionAfterRestartService;
    private readonly ILogger<MeshnetAutoConnectSynchronizer> _logger;
    private readonly ILastVpnStateResumer _lastVpnStateResumer;
    private readonly IVpnConnectionService _vpnConnectionService;

    public MeshnetAutoConnectSynchronizer(
        IMeshnetPreferencesHandler meshnetPreferencesHandler,
        IAutoConnectPreferencesHandler autoConnectPreferencesHandler,
        ILogger<MeshnetAutoConnectSynchronizer> logger,
        IServiceHealthChecker serviceHealthChecker,
        IVpnConnectionService vpnConnectionService,
        IVpnConnectionAfterRestartService vpnConnectionAfterRestartService,
        ILastVpnStateResumer lastVpnStateResumer)
    {
        _meshnetPreferencesHandler = meshnetPreferencesHandler;
        _autoConnectPreferencesHandler = autoConnectPreferencesHandler;
        _serviceHealthChecker = serviceHealthChecker;
        _vpnConnectionAfterRestartService = vpnConnectionAfterRestartService;
        _logger = logger;
        _lastVpnStateResumer = lastVpnStateResumer;
        _vpnConnectionService = vpnConnectionService;
    }

    public int Weight => 3;

    public async Task OnUserChanged(User user, CancellationToken ct)
    {
        _logger.LogInformation("On user changed triggered {isLoggedIn}", user.IsLoggedIn());

        // WaitAsync only stops waiting. The internal task keeps running under ct and holds the
        // lock until it finishes, so a timed-out run can still delay the next event.
        using var timeoutCts = new CancellationTokenSource(_userChangeTimeout);
        try
        {
            await OnUserChangedInternal(user, ct)
                .WaitAsync(timeoutCts.Token);
        }
        catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested
                                                 && !ct.IsCancellationRequested)
        {
            _logger.LogError(
                "MeshnetAutoConnectSynchronizer.OnUserChanged timed out after {Timeout}",
                _userChangeTimeout);
        }

        _logger.LogInformation("On user changed ended");
    }

    private async Task OnUserChangedInternal(User user, CancellationToken ct)
    {
        // The lock wait observes ct, so a caller cancellation can end the wait before any handler
        // runs.
        using var _ = await _asyncLock.LockAsync(ct);
        // Readiness is sampled once, so all three handlers see the same value even if it changes
        // partway through.
        var serviceReady = _serviceHealthChecker.IsServiceReady;

        _logger.LogInformation("Handling Meshnet on User change request");
        // Meshnet preferences are handled first, before autoconnect and resumption run for the new
        // user.
        await _meshnetPreferencesHandler.OnUserChanged(
                user,
                serviceReady,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Handling Autoconnect on User change request");
        await _autoConnectPreferencesHandler.OnUserChanged(
                user,
                serviceReady,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Handling LastVpnStateResumer on User change request");
        await _lastVpnStateResumer.OnUserChanged(
                user,
                serviceReady,
                ct)
            .ConfigureAwait(false);
    }

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct)
    {
        _logger.LogInformation("Service status changed triggered {status}", status.Status);
        // Unlike user changes, this path has no timeout, so a stalled handler holds the lock until
        // ct is cancelled.
        using var _ = await _asyncLock.LockAsync(ct);

        _logger.LogInformation("Handling Meshnet on service status change request {status}", status.Status);
        // These five handlers run in a fixed order: Meshnet, VPN connection, reconnect after
        // restart, autoconnect, then last-state resumption.
        await _meshnetPreferencesHandler.OnServiceStatusChanged(
                status,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Handling VpnConnect on service status change request {status}", status.Status);
        await _vpnConnectionService.OnServiceStatusChanged(
                status,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Handling VpnConnectAfterRestart on service status change request");
        await _vpnConnectionAfterRestartService.OnServiceStatusChanged(
                status,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Handling Autoconnect on service status change request");
        await _autoConnectPreferencesHandler.OnServiceStatusChanged(
                status,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Handling LastVpnStateResumer on service status change {status}", status.Status);
        // The lock is released when the method exits, including when a handler throws.
        await _lastVpnStateResumer.OnServiceStatusChanged(
                status,
                ct)
            .ConfigureAwait(false);

        _logger.LogInformation("Service status changed ended");
    }
}
