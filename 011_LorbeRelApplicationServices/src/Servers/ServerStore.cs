/*
 * Answers server, country and city questions by building VPN server queries and filtering the
 * picker's cached, ordered server list. No method here fetches from the network itself; results
 * follow the cache's order. Dedicated-IP lookups can be narrowed further to the servers the
 * current user owns. Methods that take a group check its runtime type and return an empty array,
 * never null, for unsupported types.
 */
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers;

public class ServerStore : IServerStore
{
    private readonly IServerPicker _serverPicker;
    private readonly ICurrentUser _currentUser;

    public ServerStore(
        IServerPicker serverPicker,
        ICurrentUser currentUser)
    {
        _serverPicker = serverPicker;
        _currentUser = currentUser;
    }

    /// <summary>
    /// Every cached server except dedicated-IP ones.
    /// </summary>
    public Task<ServerDescription[]> GetAll()
        => _serverPicker.CachedServersOrdered(new VpnServerQueryBuilder().ExcludeDedicatedIp().Build());

    public async Task<ServerDescription[]> GetUserBoughtDedicatedIpServers()
    {
        // Keeps dedicated servers whose id matches one the current user holds, in cache order.
        // Each server is compared against the user's whole list.
        return (await _serverPicker.CachedServersOrdered(
                new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Dedicated).Build()))
            .Where(x => _currentUser.DedicatedIpServers
                .Any(y => x.ServerConnectRelatedInfo.Id == y.Id)).ToArray();
    }

    public async Task<DedicatedIpList[]> GetDedicatedIpServers()
    {
        // Lists all cached dedicated servers, without filtering by the current user, as name,
        // country code and id.
        return (await _serverPicker.CachedServersOrdered(
            new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Dedicated).Build()))
            .Select(x => new DedicatedIpList(x.ServerConnectRelatedInfo.Name,
                x.MetaData.CountryCode,
                x.ServerConnectRelatedInfo.Id))
            .ToArray();
    }

    public async Task<global::LorbeRel.Core.Models.Servers.Country[]> GetCountriesForCategoryByServerGroup(ServerGroup serverGroup)
    {
        var builder = new VpnServerQueryBuilder().OfServerGroup(serverGroup);
        var servers = await _serverPicker.CachedServersOrdered(builder.Build()).ConfigureAwait(false);
        // Groups on the name, code and id tuple. A country counts as virtual only when every one
        // of its servers is virtual: two virtual and one physical gives false. Distinct depends on
        // Country's own equality.
        return servers.GroupBy(x => (x.MetaData.CountryName, x.MetaData.CountryCode, x.MetaData.CountryId))
            .Select(x => (x.Key, IsVirtual: x.All(c => c.MetaData.IsVirtualServer)))
            .Select(x => new global::LorbeRel.Core.Models.Servers.Country(x.Key.CountryName, x.Key.CountryCode, x.Key.CountryId, x.IsVirtual))
            .Distinct()
            .ToArray();
    }

    public async Task<global::LorbeRel.Core.Models.Servers.City[]> GetCityForCategoryByServerGroupAndCountryID(ServerGroup serverGroup, int countryId)
    {
        var builder = new VpnServerQueryBuilder().OfServerGroup(serverGroup);
        var servers = await _serverPicker.CachedServersOrdered(builder.InCountry(countryId).Build());
        // The city code is the first non-empty code among the city's servers, or null if all are
        // empty.
        return servers
            .GroupBy(x => (x.MetaData.CityName, x.MetaData.CityId))
            .Select(x => (Key: x.Key,
                IsVirtual: x.All(c => c.MetaData.IsVirtualServer),
                CityCode: x.Select(s => s.MetaData.CityCode).FirstOrDefault(code => !string.IsNullOrEmpty(code))))
            .Select(x => new global::LorbeRel.Core.Models.Servers.City(x.Key.CityName, x.Key.CityId, x.IsVirtual, x.CityCode))
            .Distinct()
            .ToArray();
    }

    public async Task<string?> GetCountryCode(int countryId)
    {
        // No server group filter applies here, so any group's servers can supply the code.
        var builder = new VpnServerQueryBuilder().InCountry(countryId);
        var serversOrdered = await _serverPicker.CachedServersOrdered(builder.Build());
        // First server in cache order; null when the country has no cached servers.
        var server = serversOrdered.FirstOrDefault();
        return server?.MetaData.CountryCode;
    }

    public async Task<string?> GetCityName(ServerGroup serverGroup, int cityId)
    {
        var builder = new VpnServerQueryBuilder().OfServerGroup(serverGroup).InCity(cityId);
        var serversOrdered = await _serverPicker.CachedServersOrdered(builder.Build());
        var server = serversOrdered.FirstOrDefault();
        return server?.MetaData.CityName;
    }

    public async Task<ServerDescription[]> GetDedicatedIpServersForCountry(IServerGroup country)
    {
        // A missing CountryId in the group's query becomes 0 through GetValueOrDefault.
        return country is not ICountryServerGroup
            ? System.Array.Empty<ServerDescription>()
            : await _serverPicker.CachedServersOrdered(new VpnServerQueryBuilder()
                .OfServerGroup(ServerGroup.Dedicated).InCountry(country.Query().CountryId.GetValueOrDefault())
                .Build());
    }

    public async Task<IServerGroup[]> GetCountriesForCategoryServerGroup(IServerGroup categoryServerGroup)
    {
        return categoryServerGroup is not ICategoryServerGroup
            ? System.Array.Empty<IServerGroup>()
            : await categoryServerGroup.Groups();
    }

    /// <summary>
    /// Only Country and CategoryCountry expose cities; any other group yields empty rather than null.
    /// </summary>
    public async Task<IServerGroup[]> GetCitiesForCountryServerGroup(IServerGroup countryServerGroup)
    {
        if (countryServerGroup is not ICountryServerGroup)
        {
            return System.Array.Empty<IServerGroup>();
        }

        IServerGroup[]? group = null;

        // A plain Country uses its own groups, while a CategoryCountry below uses its wrapped
        // Country's groups.
        if (countryServerGroup is Country country)
        {
            group = await country.Groups();
        }

        if (countryServerGroup is CategoryCountry categoryCountry)
        {
            group = await categoryCountry.Country.Groups();
        }

        // Any other ICountryServerGroup type leaves group null, which becomes empty here.
        return group ?? System.Array.Empty<IServerGroup>();
    }
}
