/*
 * Groups dashboard connection states into a connected set and a disconnected set. A state in
 * neither set counts as not settled.
 */
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Extensions;

public static class ConnectionStateExtensions
{
    public static bool IsConnectedState(this ConnectionState connectionState)
    {
        // MFA waiting and MFA reconnecting count as connected here.
        return connectionState is ConnectionState.Connected
            or ConnectionState.AutoConnected
            or ConnectionState.MeshnetConnected
            or ConnectionState.MfaWaitingForAuth
            or ConnectionState.MfaReconnecting;
    }

    public static bool IsDisconnectedState(this ConnectionState connectionState)
    {
        return connectionState is ConnectionState.Disconnected
            or ConnectionState.Paused
            or ConnectionState.OnTrustedNetwork;
    }

    public static bool IsSettledState(this ConnectionState connectionState)
    {
        return connectionState.IsConnectedState() || connectionState.IsDisconnectedState();
    }
}
