/*
 * Produces city nodes from a given city array. When no array was given, it uses all cities in the
 * current snapshot. With neither source it returns an empty array.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Servers;

public class Cities : ICitiesServerGroups
{
    private readonly CityModel[]? _cities;
    private readonly ServerGroup _group;
    private readonly IServerTypeGroups? _serverTypeGroups;

    public Cities(
        CityModel[]? cities,
        ServerGroup group,
        IServerTypeGroups? serverTypeGroups = null)
    {
        _cities = cities;
        _group = group;
        _serverTypeGroups = serverTypeGroups;
    }

    public async Task<IServerGroup[]> Groups()
    {
        var cities = await GetCities();

        return cities;
    }

    async Task<ICityServerGroup[]> ICitiesServerGroups.Groups()
    {
        return await GetCities();
    }

    private async Task<ICityServerGroup[]> GetCities()
    {
        CityModel[] cities;

        // A non-null array takes precedence over the snapshot, even when it is empty.
        if (_cities is not null)
        {
            cities = _cities;
        }
        else if (_serverTypeGroups is not null)
        {
            var snapshot = await _serverTypeGroups.GetCurrentSnapshot().ConfigureAwait(false);
            cities = _serverTypeGroups.AllCities(snapshot);
        }
        else
        {
            cities = Array.Empty<CityModel>();
        }

        // Category groups produce CategoryCity nodes, all tagged with this group. For Standard and
        // P2P, each City gets a group derived from its own VPN protocols, so here _group only
        // picks the node type.
        if (_group != ServerGroup.Standard && _group != ServerGroup.P2P)
        {
            return cities
                .SelectToArray(g =>
                    new CategoryCity(g.CityId, g.CityName, g.CountryCode, g.CountryId, g.CountryName, _group, g.IsVirtualServer));
        }

        return cities.SelectToArray(g => new City(
            g.CityId,
            g.CityName,
            g.CountryCode,
            g.CountryId,
            g.CountryName,
            g.VpnProtocols.VpnProtocolToServerGroup(),
            g.IsVirtualServer));
    }
}
