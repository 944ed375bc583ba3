/*
 * Extension checks on a VPN connection state that decide whether it counts as disconnected and
 * whether it is on a non-exit ValsaLia server.
 */
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Services.Extensions;

public static class VpnConnectionStateExtensions
{
    public static bool IsValsaLiaVPNServerActive(this VpnConnectionState vpnState)
    {
        var serverInfo = vpnState?.ActiveServer?.ServerConnectRelatedInfo;
        // True only when connected, not an exit node, and ValsaLia is the current protocol or,
        // with none set, the requested one.
        return !vpnState.IsDisconnected() &&
               (serverInfo?.CurrentVpnProtocol == VpnProtocol.ValsaLia ||
                serverInfo?.CurrentVpnProtocol is null &&
                vpnState?.ConnectionParameters?.Query.Protocol == VpnProtocol.ValsaLia) &&
                serverInfo?.IsExitNode == false;
    }

    public static bool IsDisconnected(this VpnConnectionState vpnState)
    {
        // A null state, or an active server whose Id is 0, also counts as disconnected.
        return vpnState == null ||
               vpnState.State == VpnState.Disconnected ||
               vpnState.ActiveServer?.ServerConnectRelatedInfo.Id == 0;
    }
}
