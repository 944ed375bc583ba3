using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Services.Resiliency;

/// <summary>
/// The restart reconnect MeshnetAutoConnectSynchronizer runs among the service status handlers,
/// before auto-connect (whose periodic task skips a connecting VPN): the connection the app had or
/// was making when the service left AllChannelsReady is made again with its parameters (or on its
/// server, when the app did not make it) once the service is ready again.
/// </summary>
public sealed class VpnConnectionAfterRestartService : IVpnConnectionAfterRestartService
{
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IVpnConnectionController _vpnConnectionController;
    private UiConnectParameters? _interruptedConnection;

    public VpnConnectionAfterRestartService(IVpnConnectionStateService vpnConnectionStateService, IVpnConnectionController vpnConnectionController)
    {
        _vpnConnectionStateService = vpnConnectionStateService;
        _vpnConnectionController = vpnConnectionController;
    }

    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct)
    {
        if (status.Status != ServiceStatus.AllChannelsReady)
        {
            if (_vpnConnectionStateService.IsActive)
            {
                _interruptedConnection ??= _vpnConnectionStateService.ConnectionParameters
                                           ?? new UiConnectParameters { DirectServerToConnect = _vpnConnectionStateService.ActiveServer };
            }

            return Task.CompletedTask;
        }

        var interrupted = _interruptedConnection;
        _interruptedConnection = null;
        return interrupted == null ? Task.CompletedTask : _vpnConnectionController.Connect(interrupted);
    }
}
