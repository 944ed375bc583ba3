/*
 * Builds one Country node per country in the current snapshot. Each node holds a Cities child for
 * that country's cities.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Servers;

public class Countries : ICountriesServerGroups
{
    private readonly IServerTypeGroups _serverTypeGroups;

    public Countries(IServerTypeGroups serverTypeGroups)
    {
        _serverTypeGroups = serverTypeGroups;
    }

    public async Task<IServerGroup[]> Groups()
    {
        var countries = await GetCountries();

        return countries;
    }

    async Task<ICountryServerGroup[]> ICountriesServerGroups.Groups()
    {
        return await GetCountries();
    }

    private async Task<ICountryServerGroup[]> GetCountries()
    {
        // One snapshot serves both the country list and every country's city list, so the two stay
        // consistent.
        var snapshot = await _serverTypeGroups.GetCurrentSnapshot().ConfigureAwait(false);
        var countryModels = _serverTypeGroups.ServerCountries(snapshot);

        return countryModels.SelectToArray(serverCountry =>
        {
            // The server group comes from the country's VPN protocols and is also passed to its
            // Cities. For Standard or P2P the cities become City nodes with their own derived
            // groups; any other group yields CategoryCity nodes.
            var group = serverCountry.VpnProtocols.VpnProtocolToServerGroup();
            var cities = new Cities(_serverTypeGroups.CountryCities(snapshot, serverCountry), group);

            return new Country(serverCountry.CountryName,
                serverCountry.CountryCode,
                serverCountry.CountryId,
                cities,
                serverCountry.IsVirtualServer,
                serverCountry.CityName,
                serverCountry.CityCount,
                group);
        });
    }
}
