/*
 * Answers queries about servers and groups: dedicated-IP servers overall or per country, the
 * countries and cities that have servers of a given server group, and the child groups of category
 * or country groups. Lists come from the picker's cached, ordered server query and are grouped
 * into distinct entries. Group lookups return an empty array instead of null for unsupported
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class ServerStore
    {
        private readonly IServerPicker _serverPicker;

        public ServerStore(IServerPicker serverPicker)
        {
            _serverPicker = serverPicker;
        }

        public async Task<ServerDescription[]> GetDedicatedIpServersForCountry(
            IServerGroup country)
        {
            // Non-country groups give an empty array; a country whose query has no CountryId falls
            // back to 0 through GetValueOrDefault.
            return country is not ICountryServerGroup
                ? Array.Empty<ServerDescription>()
                : await _serverPicker.CachedServersOrdered(new VpnServerQueryBuilder()
                    .OfServerGroup(ServerGroup.DedicatedIp).InCountry(country.Query().CountryId.GetValueOrDefault())
                    .Build());
        }

        public async Task<DedicatedIpList[]> GetDedicatedIpServers()
        {
            var servers = await _serverPicker.CachedServersOrdered(new VpnServerQueryBuilder()
                .OfServerGroup(ServerGroup.DedicatedIp)
                .Build());
            // Each dedicated-IP server becomes one entry of name, country code and id, in the
            // picker's order.
            return servers.Select(x => new DedicatedIpList(x.ServerConnectRelatedInfo.Name, x.MetaData.CountryCode,
                    x.ServerConnectRelatedInfo.Id))
                .ToArray();
        }

        public async Task<CountryList[]> GetCountriesForCategoryByServerGroup(ServerGroup serverGroup)
        {
            var servers = await _serverPicker.CachedServersOrdered(new VpnServerQueryBuilder().OfServerGroup(serverGroup)
                .Build());
            // Grouping on the name, code and id triple gives one entry per country. For example,
            // three servers in Germany and one in France give two entries, in the order each
            // country first appears in the ordered server list.
            IEnumerable<CountryList> countries = servers.GroupBy(
                    x => (x.MetaData.CountryName, x.MetaData.CountryCode, x.MetaData.CountryId))
                .Select(x => new CountryList(x.Key.CountryName, x.Key.CountryCode, x.Key.CountryId))
                .Distinct();
            return countries.ToArray();
        }

        public async Task<CityList[]> GetCityForCategoryByServerGroupAndCountryID(ServerGroup serverGroup,
            int countryId)
        {
            var servers = await _serverPicker.CachedServersOrdered(new VpnServerQueryBuilder()
                .OfServerGroup(serverGroup)
                .InCountry(countryId)
                .Build());
            // Cities follow the same pattern within one country: servers that share a city name
            // and id collapse into one entry.
            IEnumerable<CityList> cities = servers
                .GroupBy(x => (x.MetaData.CityName, x.MetaData.CityId))
                .Select(x => new CityList(x.Key.CityName, x.Key.CityId))
                .Distinct();
            return cities.ToArray();
        }

        public async Task<IServerGroup[]> GetCountriesForCategoryServerGroup(IServerGroup categoryServerGroup)
        {
            return categoryServerGroup is not ICategoryServerGroup
                ? Array.Empty<IServerGroup>()
                : await categoryServerGroup.Groups();
        }

        public async Task<IServerGroup[]> GetCitiesForCountryServerGroup(IServerGroup countryServerGroup)
        {
            if (countryServerGroup is not ICountryServerGroup)
            {
                return Array.Empty<IServerGroup>();
            }
 
            IServerGroup[] group = null;

            // Only Country and CategoryCountry are resolved; any other ICountryServerGroup
            // implementation leaves group null, so the method returns an empty array.
            if (countryServerGroup is Country country)
            {
                group = await country.Groups();
            }

            if (countryServerGroup is CategoryCountry categoryCountry)
            {
                group = await categoryCountry.Country.Groups();
            }

            return group ?? Array.Empty<IServerGroup>();
        }
    }
}
