/*
 * Immutable event recording a server list source, a server ID and a VPN server query, all fixed at
 * construction and exposed through getter-only properties.
 */
using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Servers;
using FendaTo.BridaLia.Enums;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectionFlowOriginalTargetServer : Event
{
    /// <summary>
    /// The constructor takes source first, which differs from the order in which the properties are
    /// declared.
    /// </summary>
    public ConnectionFlowOriginalTargetServer(ServerListSource source, int serverID, VpnServerQuery serverQuery)
    {
        Source = source;
        ServerID = serverID;
        ServerQuery = serverQuery;
    }

    public int ServerID { get; }

    public VpnServerQuery ServerQuery { get; }

    public ServerListSource Source { get; }
}
