/*
 * Produces the country server groups, each with a Cities child source built from that country's
 * cities. GetCountries covers every country from IServerTypeGroups and derives each country's
 * server group from its VPN protocols. GetCountriesByServerGroup lists only the countries of a
 * given group and assigns that group to all of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using System;


namespace LorbeRel.Application.Core.Services.Servers;

public class Countries : ICountriesServerGroups, IServerGroups
{
    public Countries(IServerPicker serverPicker, IServerTypeGroups serverTypeGroups)
    {
        _serverPicker = serverPicker;
        _serverTypeGroups = serverTypeGroups;
    }

    public async Task<IServerGroup[]> Groups()
    {
        return await GetCountries();
    }

    async Task<ICountryServerGroup[]> ICountriesServerGroups.Groups()
    {
        return await GetCountries();
    }

    async Task<ICountryServerGroup[]> ICountriesServerGroups.GroupsByServerGroup(ServerGroup serverGroup)
    {
        return await GetCountriesByServerGroup(serverGroup);
    }

    private async Task<ICountryServerGroup[]> GetCountries()
    {
        var result = new List<ICountryServerGroup>();
        foreach (var c in await _serverTypeGroups.ServerCountries())
        {
            // The same derived group is passed to both the Country and its Cities, so the country
            // query and its city queries filter by the same server group.
            var serverGroup = c.VpnProtocols.VpnProtocolToServerGroup();
            // CountryCities supplies a task that is handed to Cities unawaited, so the city list
            // is awaited only when Cities.Groups runs.
            result.Add(new Country(c.CountryName, c.CountryCode, c.CountryId, new Cities(_serverPicker, _serverTypeGroups.CountryCities(c), serverGroup), _serverPicker, serverGroup));
        }

        return result.ToArray();
    }

    private async Task<ICountryServerGroup[]> GetCountriesByServerGroup(ServerGroup serverGroup)
    {
        var result = new List<ICountryServerGroup>();
        foreach (var c in await _serverTypeGroups.GroupCountries(serverGroup))
        {
            result.Add(new Country(c.CountryName, c.CountryCode, c.CountryId, new Cities(_serverPicker, _serverTypeGroups.CountryCities(c), serverGroup), _serverPicker, serverGroup));
        }

        return result.ToArray();
    }

    private readonly IServerPicker _serverPicker;
    private readonly IServerTypeGroups _serverTypeGroups;
}
