/*
 * Derives connection facts from a VpnConnectionState; IsValsaLiaVPNServerActive builds on
 * IsDisconnected.
 */
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Extensions;

public static class VpnConnectionStateExtensions
{
    /// <summary>
    /// True only when connected, using the ValsaLiaUdp protocol, and the server is explicitly
    /// not an exit node.
    /// </summary>
    public static bool IsValsaLiaVPNServerActive(this VpnConnectionState vpnState)
    {
        var serverConnectRelatedInfo = vpnState?.ActiveServer?.ServerConnectRelatedInfo;

        var isNotInConnectedState = vpnState.IsDisconnected();

        // Uses the server's current protocol, and falls back to the protocol requested in the
        // connection query only when that is null.
        var isProtocolValsaLiaUdp = serverConnectRelatedInfo?.CurrentVpnProtocol == VpnProtocol.ValsaLiaUdp ||
            (serverConnectRelatedInfo?.CurrentVpnProtocol == null &&
            vpnState?.ConnectionParameters?.Query.Protocol == VpnProtocol.ValsaLiaUdp);

        // True only when IsExitNode is explicitly false; a missing server or a null flag gives
        // false.
        var isExitNode = serverConnectRelatedInfo?.IsExitNode == false;

        return !isNotInConnectedState && isProtocolValsaLiaUdp && isExitNode;
    }

    public static bool IsDisconnected(this VpnConnectionState vpnState)
    {
        // A null state, the Disconnected state, or an active server whose info Id is 0 all count
        // as disconnected.
        return vpnState is null || vpnState!.State == VpnState.Disconnected || vpnState.ActiveServer?.ServerConnectRelatedInfo.Id == 0;
    }
}
