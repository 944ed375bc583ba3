using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Tools;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// The VPN server list as the application uses it: the API's server list (IApiServers, validated
/// and file-backed) mapped to ServerDescription.
/// </summary>
public class VpnServers : IServers
{
    private const string PublicKeyMetadataName = "public_key";
    private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

    private readonly IApiServers _apiServers;

    public VpnServers(IApiServers apiServers)
    {
        _apiServers = apiServers;
    }

    public async Task<ServerDescription[]> Servers()
    {
        using var cts = new CancellationTokenSource(RequestTimeout);
        var servers = await _apiServers.Servers(cts.Token).ConfigureAwait(false);
        var descriptions = servers.Where(s => s != null).Select(Map).ToArray();
        CompactDescriptionMemory(descriptions);
        return descriptions;
    }

    /// <summary>
    /// One API server as a description: its first location gives country, city and coordinates,
    /// its technologies the protocols, ports and credentials, its groups the categories (the
    /// ServerGroup values are the API's group ids).
    /// </summary>
    public ServerDescription Map(Server server)
    {
        var location = server.Locations?.FirstOrDefault();
        var country = location?.Country;
        var protocols = server.Protocols();
        var ports = protocols.ToDictionary(p => p, p => server.GetProtocolPort(p));
        var publicKey = server.Technologies
            .SelectMany(t => t.Metadata ?? [])
            .FirstOrDefault(m => string.Equals(m.Name, PublicKeyMetadataName, StringComparison.OrdinalIgnoreCase))?
            .Value;

        var connectInfo = new ServerConnectRelatedInfo(
            server.Id,
            server.Name,
            server.Station,
            publicKey,
            VpnCredentials.GetCredentialsList(server).ToArray(),
            ports,
            number: ServerNumberExtractor.ExtractServerNumber(server.Name ?? string.Empty));

        var metaData = new MetaData(
            country?.Name,
            country?.Id ?? 0,
            country?.Code,
            server.Groups.Select(g => (ServerGroup)g.Id).Distinct().ToArray(),
            server.Load,
            new Coordinates(location?.Lat ?? 0, location?.Long ?? 0),
            country?.Region?.City,
            country?.Region?.Id ?? 0,
            server.Version(),
            protocols,
            server.IsVirtual(),
            entryCountryCode: server.EntryCountryCode())
        {
            PublicKey = publicKey
        };

        return new ServerDescription(connectInfo, metaData);
    }

    /// <summary>
    /// Thousands of descriptions repeat the same country, city and credential texts; equal strings
    /// are folded into one instance so the list held in memory stays small.
    /// </summary>
    public static void CompactDescriptionMemory(IEnumerable<ServerDescription> servers)
    {
        var texts = new StringDeduplication();
        foreach (var server in servers)
        {
            var metaData = server.MetaData;
            metaData.CountryName = texts.UniqueInstance(metaData.CountryName);
            metaData.CountryCode = texts.UniqueInstance(metaData.CountryCode);
            metaData.CityName = texts.UniqueInstance(metaData.CityName);
            metaData.Version = texts.UniqueInstance(metaData.Version);
            metaData.SubdivisionName = texts.UniqueInstance(metaData.SubdivisionName);
            metaData.SubdivisionCode = texts.UniqueInstance(metaData.SubdivisionCode);
            metaData.CityCode = texts.UniqueInstance(metaData.CityCode);
        }
    }
}
