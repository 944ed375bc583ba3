/*
 * Pairs a server's VPN state with its server group as a mutable value. Default means Unknown state
 * with an Undefined group.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;

public struct ConnectionState
{
    public ConnectionState(ServerVpnState vpnState, ServerGroup type)
    {
        VpnState = vpnState;
        Type = type;
    }

    public static ConnectionState Default { get; } = new(ServerVpnState.Unknown, ServerGroup.Undefined);

    public ServerVpnState VpnState { get; set; }
    public ServerGroup Type { get; set; }
}
