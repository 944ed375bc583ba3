using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

/// <summary>
/// Pauses the VPN connection for a while through the UI connection, which disconnects, keeps one
/// resume timer and reconnects when it runs out (or on Resume); AbortPause drops the timer.
/// </summary>
public class VpnConnectionPauseService : IVpnConnectionPauseService,
    global::LorbeRel.Core.Interfaces.Messaging.IEventHandler<Requests.AbortPauseRequested>
{
    private readonly IUiVpnConnection _uiVpnConnection;

    public VpnConnectionPauseService(IUiVpnConnection uiVpnConnection)
    {
        _uiVpnConnection = uiVpnConnection;
    }

    /// <summary>
    /// Background or user-started, the pause is the same: the connection reconnects when it ends.
    /// </summary>
    public Task Pause(TimeSpan duration, bool background = true)
    {
        return _uiVpnConnection.Pause(duration);
    }

    public Task Resume()
    {
        _uiVpnConnection.Resume();
        return Task.CompletedTask;
    }

    public Task AbortPause()
    {
        _uiVpnConnection.AbortPause();
        return Task.CompletedTask;
    }

    public Task Handle(Requests.AbortPauseRequested request, CancellationToken cancellationToken) => AbortPause();
}
