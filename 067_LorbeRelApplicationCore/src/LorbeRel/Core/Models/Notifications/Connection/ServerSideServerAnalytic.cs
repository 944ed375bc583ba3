using BrareVan.FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using AppServerGroup = LorbeRel.Core.Models.Servers.ServerGroup;

namespace LorbeRel.Core.Models.Notifications.Connection;

/// <summary>
/// Builds the connection-attempt analytics event for a server the client chose itself (a direct
/// server rather than one the picker returned).
/// </summary>
public static class ServerSideServerAnalytic
{
    /// <summary>
    /// Server fields are read as 011's ConnectAnalyticsEventHelper reads them; no picker exception
    /// happened, so its code is 0.
    /// </summary>
    public static ConnectionAttemptNotification ConnectionAttemptMessage(
        ServerDescription server,
        VpnProtocol? protocol,
        ServerListSource serverListSource,
        ServerSelectionRule serverSelectionRule,
        AppServerGroup serverGroup)
    {
        return new ConnectionAttemptNotification
        {
            ServerInfo = new ServerInfoNotification(
                server.MetaData.CityName ?? string.Empty,
                server.MetaData.CountryCode ?? string.Empty,
                server.ServerConnectRelatedInfo.PublicKey ?? string.Empty,
                serverGroup.AsMooseServerGroup(),
                server.ServerConnectRelatedInfo.Ip ?? string.Empty,
                protocol.AsMooseProtocol(),
                serverListSource,
                serverSelectionRule,
                protocol.ToTechnology(server.ServerConnectRelatedInfo.IsUsingPostQuantumEncryption),
                ConnectionTrigger.None,
                server.MetaData.IsVirtualServer ? ServerType.Virtual : ServerType.Physical),
            ServerPickerExceptionCode = 0,
        };
    }
}
