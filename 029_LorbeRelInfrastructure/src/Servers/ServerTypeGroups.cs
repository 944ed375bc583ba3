/*
 * Derives country, city and group lists from the cached servers. GetCurrentSnapshot must be called
 * first, and the other methods take its result. Each of them stores its list in the snapshot under
 * a string key, such as "countries" or "cities:{group}:{countryId}". The snapshot's factory
 * receives the full server array and a lookup keyed by country id. Every list is a sorted array
 * built by the static Countries, Cities and Protocols helpers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// Country, city and group lists built from one snapshot of the cached servers. A snapshot is
/// kept while the cache hands back the same server array, and each list is computed once per
/// snapshot (CachedSnapshot memoises it under its key).
/// </summary>
public class ServerTypeGroups : IServerTypeGroups
{
    private readonly ICachedServers _cachedServers;
    /// <summary>
    /// Guards _snapshotServers and _snapshot together, so concurrent callers always get a snapshot
    /// built from the array it was compared against.
    /// </summary>
    private readonly object _sync = new();
    private ServerDescription[]? _snapshotServers;
    private ICachedSnapshot? _snapshot;

    public ServerTypeGroups(ICachedServers cachedServers)
    {
        _cachedServers = cachedServers;
    }

    public async Task<ICachedSnapshot> GetCurrentSnapshot()
    {
        // The cache is read outside the lock because C# does not allow await inside a lock
        // statement.
        var servers = await _cachedServers.Servers().ConfigureAwait(false) ?? [];
        lock (_sync)
        {
            // The test is reference equality, not content. A new array holding identical servers
            // still gets a fresh snapshot, so every list is computed again.
            if (_snapshot == null || !ReferenceEquals(servers, _snapshotServers))
            {
                _snapshotServers = servers;
                _snapshot = new CachedSnapshot(new LocalServersSnapshot(servers));
            }

            return _snapshot;
        }
    }

    public CountryModel[] ServerCountries(ICachedSnapshot cache) =>
        cache.GetOrAdd("countries", (_, byCountry) => Countries(byCountry.Values));

    /// <summary>
    /// A country id absent from the snapshot yields an empty array.
    /// </summary>
    public CityModel[] CountryCities(ICachedSnapshot cache, CountryModel countryModel) =>
        cache.GetOrAdd($"cities:{countryModel.CountryId}", (_, byCountry) =>
            byCountry.TryGetValue(countryModel.CountryId, out var servers) ? Cities(servers) : []);

    public CityModel[] AllCities(ICachedSnapshot cache) =>
        cache.GetOrAdd("cities", (servers, _) => Cities(servers));

    /// <summary>
    /// Each country's servers are filtered to the group before Countries runs. Countries with none
    /// of them then drop out through the Length check, and the city count and protocols cover only
    /// that group's servers.
    /// </summary>
    public CountryModel[] GroupCountries(ICachedSnapshot cache, ServerGroup group) =>
        cache.GetOrAdd($"countries:{group}", (_, byCountry) =>
            Countries(byCountry.Values.Select(servers => servers.Where(s => s.MetaData.IsOfCategory(group)).ToArray())));

    public CityModel[] GroupCountryCities(ICachedSnapshot cache, ServerGroup group, CountryModel countryModel) =>
        cache.GetOrAdd($"cities:{group}:{countryModel.CountryId}", (_, byCountry) =>
            byCountry.TryGetValue(countryModel.CountryId, out var servers)
                ? Cities(servers.Where(s => s.MetaData.IsOfCategory(group)))
                : []);

    /// <summary>
    /// Collects the categories of all servers, each group appearing once.
    /// </summary>
    public ServerGroup[] ServerGroups(ICachedSnapshot cache) =>
        cache.GetOrAdd("groups", (servers, _) => servers
            .SelectMany(s => s.MetaData.Categories)
            .Distinct()
            .ToArray());

    /// <summary>
    /// One model per non-empty country, by name. The city name is filled only for a country with
    /// a single city; a country is virtual when all its servers are.
    /// </summary>
    private static CountryModel[] Countries(IEnumerable<ServerDescription[]> countries) =>
        countries
            .Where(servers => servers.Length > 0)
            .Select(servers =>
            {
                // The country's name, code and id come from the first server of its group.
                var first = servers[0].MetaData;
                // Counts distinct city ids. For example, servers in cities 7, 7 and 9 give 2, and
                // the city name stays empty. Servers only in city 7 give 1, and the first server's
                // city name is used.
                var cities = servers.Select(s => s.MetaData.CityId).Distinct().Count();
                return new CountryModel(
                    first.CountryName,
                    first.CountryCode,
                    first.CountryId,
                    cities == 1 ? first.CityName : string.Empty,
                    cities,
                    Protocols(servers),
                    servers.All(s => s.MetaData.IsVirtualServer));
            })
            .OrderBy(c => c.CountryName)
            .ToArray();

    private static CityModel[] Cities(IEnumerable<ServerDescription> servers) =>
        servers
            .GroupBy(s => s.MetaData.CityId)
            .Select(city =>
            {
                // Servers are grouped by city id, so every field of the model is taken from the
                // group's first server.
                var first = city.First().MetaData;
                return new CityModel(
                    first.CityName,
                    first.CountryCode,
                    first.CountryName,
                    first.CityId,
                    first.CountryId,
                    Protocols(city),
                    city.All(s => s.MetaData.IsVirtualServer));
            })
            .OrderBy(c => c.CityName)
            .ToArray();

    /// <summary>
    /// Takes the union of protocols without repeats. Two servers with two protocols each, sharing
    /// one of them, give three entries.
    /// </summary>
    private static VpnProtocol[] Protocols(IEnumerable<ServerDescription> servers) =>
        servers.SelectMany(s => s.MetaData.VpnProtocols).Distinct().ToArray();
}
