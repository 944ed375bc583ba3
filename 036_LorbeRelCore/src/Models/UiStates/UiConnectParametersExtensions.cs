using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.UiStates;

public static class UiConnectParametersExtensions
{
    /// <summary>
    /// The server group a connection was made in: the group its query names. A query that names
    /// none (Any, the default of a new query) is resolved through the protocol, as
    /// VpnServerQueryBuilder.OfServerGroupByProtocol does: the query's own protocol when it has
    /// one, otherwise the user's connection protocol setting. Only the obfuscated protocol runs on
    /// the obfuscated group; every other protocol, and the automatic choice, uses the standard one.
    /// </summary>
    public static ServerGroup GetConnectionServerGroup(this UiConnectParameters parameters, ConnectionProtocol connectionProtocol)
    {
        var group = parameters.Query?.ServerGroup ?? ServerGroup.Any;
        if (group != ServerGroup.Any)
        {
            return group;
        }

        var protocol = parameters.Query?.Protocol ?? parameters.DirectServerToConnect?.ServerConnectRelatedInfo.CurrentVpnProtocol;
        if (protocol is { } vpnProtocol)
        {
            return vpnProtocol.IsObfuscated() ? ServerGroup.Obfuscated : ServerGroup.Standard;
        }

        // The connection protocol setting names the transport only (its OpenVPN values cover the
        // plain and the obfuscated variants alike), so it resolves to the standard group.
        return connectionProtocol == default(ConnectionProtocol) ? ServerGroup.Unknown : ServerGroup.Standard;
    }
}
