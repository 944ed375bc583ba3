/*
 * Turns city models into city server groups for one server group. The cities come from the task
 * passed at construction. When that task is null they come from IServerTypeGroups.AllCities, so
 * serverTypeGroups must then be supplied.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.Servers;

public class Cities : ICitiesServerGroups, IServerGroups
{
    public Cities(IServerPicker serverPicker, Task<CityModel[]> cities, ServerGroup group, IServerTypeGroups serverTypeGroups = null)
    {
        _serverPicker = serverPicker;
        _cities = cities;
        _group = group;
        _serverTypeGroups = serverTypeGroups;
    }

    public async Task<IServerGroup[]> Groups()
    {
        return await GetCities();
    }

    async Task<ICityServerGroup[]> ICitiesServerGroups.Groups()
    {
        return await GetCities();
    }

    private async Task<ICityServerGroup[]> GetCities()
    {
        CityModel[] cities = _cities != null ? await _cities : await _serverTypeGroups.AllCities();

        // Real categories get CategoryCity, which also carries the translated group name, while
        // None and Legacy_double_VPN fall back to plain City. Both kinds query by group, country
        // id and city id.
        if (_group != ServerGroup.None && _group != ServerGroup.Legacy_double_VPN) {
            return cities.Select(g => new CategoryCity(_serverPicker, g.CityId, g.CityName, g.CountryCode, g.CountryId, g.CountryName, _group)).ToArray();
        }
        return cities.Select(g => new City(_serverPicker, g.CityId, g.CityName, g.CountryCode, g.CountryId, g.CountryName, _group)).ToArray();
    }
    private readonly IServerPicker _serverPicker;

    private readonly Task<CityModel[]> _cities;

    private readonly ServerGroup _group;

    private readonly IServerTypeGroups _serverTypeGroups;
}
