/*
 * Answers server queries from the cached list alone. Every read takes the current list, treats a
 * null list as empty and skips null entries. GetFilteredServers keeps the servers that Matches
 * accepts. GetBestServersOrdered sorts those with servers that are not overloaded ahead of
 * overloaded ones, then by load, and keeps the first serverAmount. Updates pass straight through
 * to the cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.ServerPicker;

/// <summary>
/// Picks servers from the cached server list: those matching every filter the query sets (server,
/// protocol, group, country, city, dedicated IP), servers that are not overloaded first, then the
/// least loaded.
/// </summary>
public class PCAServerPicker : ILocalServerPicker
{
    private readonly ICachedServers _cachedServers;

    public PCAServerPicker(ICachedServers cachedServers)
    {
        _cachedServers = cachedServers;
    }

    /// <summary>
    /// Take tolerates an amount larger than the list, so int.MaxValue returns every match. Zero or
    /// a negative amount gives an empty array.
    /// </summary>
    public async Task<ServerDescription[]> GetBestServersOrdered(VpnServerQuery vpnServerQuery, int serverAmount) =>
        Ordered(await GetFilteredServers(vpnServerQuery).ConfigureAwait(false)).Take(serverAmount).ToArray();

    public async Task<ServerDescription[]> GetFilteredServers(VpnServerQuery vpnServerQuery)
    {
        var servers = await _cachedServers.Servers().ConfigureAwait(false) ?? [];
        return servers.Where(server => server != null && Matches(server, vpnServerQuery)).ToArray();
    }

    /// <summary>
    /// Returns null when no server has the id. The null-conditional stops null entries from
    /// throwing.
    /// </summary>
    public async Task<ServerDescription> GetServerById(int id) =>
        (await _cachedServers.Servers().ConfigureAwait(false) ?? [])
        .FirstOrDefault(server => server?.ServerConnectRelatedInfo.Id == id);

    public async Task<ServerDescription[]> GetServersByIds(int[] ids)
    {
        // A null ids array becomes an empty set, which gives an empty result. Duplicate ids count
        // once.
        var wanted = new HashSet<int>(ids ?? []);
        return (await _cachedServers.Servers().ConfigureAwait(false) ?? [])
            .Where(server => server != null && wanted.Contains(server.ServerConnectRelatedInfo.Id))
            .ToArray();
    }

    public Task AddOrUpdateServer(params ServerDescription[] server) => _cachedServers.AddOrUpdateServer(server);

    /// <summary>
    /// Ordering by a bool puts false first. For example, overloaded at 10, fine at 60 and fine at
    /// 30 come out as 30, 60, 10. Ties keep their cache order because LINQ ordering is stable.
    /// </summary>
    private static IEnumerable<ServerDescription> Ordered(IEnumerable<ServerDescription> servers) =>
        servers
            .OrderBy(server => server.MetaData.IsOverloaded())
            .ThenBy(server => server.MetaData.Load);

    /// <summary>
    /// A null query matches every server. Each condition is skipped when its query value is unset:
    /// a null id, ServerGroup.Any, or DedicatedIpExcluded set to false.
    /// </summary>
    private static bool Matches(ServerDescription server, VpnServerQuery query)
    {
        if (query == null)
        {
            return true;
        }

        var metaData = server.MetaData;
        return (query.SpecificServerID is not { } serverId || server.ServerConnectRelatedInfo.Id == serverId)
               && (query.Protocol is not { } protocol || metaData.IsOfProtocol(protocol))
               && (query.ServerGroup == ServerGroup.Any || metaData.IsOfCategory(query.ServerGroup))
               && (query.CountryId is not { } countryId || metaData.CountryId == countryId)
               && (query.CityId is not { } cityId || metaData.CityId == cityId)
               && !(query.DedicatedIpExcluded && metaData.IsDedicatedIpServer);
    }
}
