/*
 * Makes at most one attempt per instance to restore the connection after startup. Two triggers
 * lead to Resume: a user change while the service is ready, and the service becoming fully ready
 * while a user is logged in. Whichever trigger fires first with both conditions true uses up the
 * attempt. That attempt connects only when no periodic auto-connect task is running, no connection
 * is active, and the stored setting asks for a connection.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Services.Resiliency;

/// <summary>
/// The last-state resumer MeshnetAutoConnectSynchronizer runs after auto-connect: the first time a
/// signed-in user and a ready service are both known, the connection the connection-flow settings
/// keep for after the start (ShouldConnectAfterStartup, with the stored ConnectionQuery and
/// ConnectionType) is made, unless auto-connect's periodic task runs or a connection is already up.
/// </summary>
public sealed class LastVpnStateResumer : ILastVpnStateResumer
{
    private readonly IConnectionConfigFacade _connectionConfig;
    private readonly ICurrentUser _currentUser;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IAutoConnector _autoConnector;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IVpnConnectionController _vpnConnectionController;
    /// <summary>
    /// Set on the first Resume call and never reset, so later triggers return at once.
    /// </summary>
    private bool _resumed;

    public LastVpnStateResumer(IConnectionConfigFacade connectionConfig, ICurrentUser currentUser, IServiceHealthChecker serviceHealthChecker,
        IAutoConnector autoConnector, IVpnConnectionStateService vpnConnectionStateService, IVpnConnectionController vpnConnectionController)
    {
        _connectionConfig = connectionConfig;
        _currentUser = currentUser;
        _serviceHealthChecker = serviceHealthChecker;
        _autoConnector = autoConnector;
        _vpnConnectionStateService = vpnConnectionStateService;
        _vpnConnectionController = vpnConnectionController;
    }

    /// <summary>
    /// Readiness here comes from the passed isServiceReady; the health checker is not consulted.
    /// </summary>
    public Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct) =>
        user.IsLoggedIn() && isServiceReady ? Resume() : Task.CompletedTask;

    /// <summary>
    /// The service configuration and the current user are both read at the moment of the event.
    /// </summary>
    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct) =>
        status.Status == ServiceStatus.AllChannelsReady && _serviceHealthChecker.IsServiceConfigured && _currentUser.User.IsLoggedIn()
            ? Resume()
            : Task.CompletedTask;

    private async Task Resume()
    {
        if (_resumed)
        {
            return;
        }

        // Set before the checks, so a skipped attempt still counts: if auto-connect is running at
        // the first trigger, no later trigger resumes.
        _resumed = true;
        // The stored setting is awaited only when the first two checks pass.
        if (_autoConnector.IsAutoConnectPeriodicTaskRunning() || _vpnConnectionStateService.IsActive
            || !await _connectionConfig.GetShouldConnectAfterStartup())
        {
            return;
        }

        // Query and connection type are read one after the other before Connect is called.
        await _vpnConnectionController.Connect(new UiConnectParameters
        {
            Query = await _connectionConfig.GetConnectionQueryOrDefault(),
            ConnectionType = await _connectionConfig.GetConnectionType(),
        });
    }
}
