/*
 * Declares read queries over stored servers: all of them, dedicated IP servers bought by the user
 * or listed, countries and cities per server group, and code or name lookups by id.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IServerStore
    {
        Task<ServerDescription[]> GetAll();

        Task<ServerDescription[]> GetUserBoughtDedicatedIpServers();

        Task<DedicatedIpList[]> GetDedicatedIpServers();

        Task<Country[]> GetCountriesForCategoryByServerGroup(ServerGroup serverGroup);

        Task<City[]> GetCityForCategoryByServerGroupAndCountryID(ServerGroup serverGroup, int countryId);

        Task<string> GetCountryCode(int countryId);

        Task<string> GetCityName(ServerGroup serverGroup, int cityId);

        /// <summary>
        /// These overloads take existing group objects and return servers or child groups for them.
        /// </summary>
        Task<ServerDescription[]> GetDedicatedIpServersForCountry(IServerGroup country);

        Task<IServerGroup[]> GetCountriesForCategoryServerGroup(IServerGroup categoryServerGroup);

        Task<IServerGroup[]> GetCitiesForCountryServerGroup(IServerGroup countryServerGroup);
    }
}
