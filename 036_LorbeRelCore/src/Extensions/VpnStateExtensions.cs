using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Extensions;

public static class VpnStateExtensions
{
    /// <summary>
    /// True while a connection is being made: connecting or still finding a server.
    /// </summary>
    public static bool VpnStateInProgressOfConnecting(this VpnState state)
    {
        return state == VpnState.Connecting || state == VpnState.FindingServer;
    }

    /// <summary>
    /// True while the state is changing: connecting, finding a server or disconnecting.
    /// </summary>
    public static bool VpnStateInProgress(this VpnState state)
    {
        return state is VpnState.Connecting or VpnState.FindingServer or VpnState.Disconnecting;
    }
}
