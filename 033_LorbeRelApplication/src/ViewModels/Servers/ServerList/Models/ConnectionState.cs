/*
 * Pairs a VPN state with a server group; Default, with Unknown state and Undefined group, is what
 * City and Country return when no server reports a known state.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public struct ConnectionState
{
    public ConnectionState(ServerVpnState vpnState, ServerGroup type)
    {
        VpnState = vpnState;
        Type = type;
    }

    public ServerVpnState VpnState { get; set; }

    public ServerGroup Type { get; set; }

    public static ConnectionState Default => new(ServerVpnState.Unknown, ServerGroup.Undefined);
}
