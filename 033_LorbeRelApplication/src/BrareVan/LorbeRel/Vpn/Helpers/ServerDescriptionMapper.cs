using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary>
/// Turns an account's dedicated server into the server description the display-name formatter and
/// the connect parameters read: its name and number, its location, and the dedicated-server group.
/// </summary>
public static class ServerDescriptionMapper
{
    public static ServerDescription MapToServerDescription(DedicatedServer server)
    {
        var name = server.Name ?? string.Empty;
        var country = server.Location?.Country;

        var connectInfo = new ServerConnectRelatedInfo(
            0,
            name,
            string.Empty,
            string.Empty,
            [],
            number: ServerNumberExtractor.ExtractServerNumber(name));

        var metaData = new MetaData(
            country?.Name,
            0,
            country?.Code,
            [ServerGroup.DedicatedServer],
            0,
            new Coordinates(0, 0),
            country?.City.Name,
            0,
            null,
            [],
            cityCode: country?.City.Identifier);

        return new ServerDescription(connectInfo, metaData);
    }
}
