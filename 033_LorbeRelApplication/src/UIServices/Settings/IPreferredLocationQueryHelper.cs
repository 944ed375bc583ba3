using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Models.Servers;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Settings
{
    /// <summary>
    /// Builds the preferred location lists in settings: server groups, countries, cities, protocols
    /// and dedicated IPs.
    /// </summary>
    public interface IPreferredLocationQueryHelper
    {
        /// <summary>
        /// Data from servers endpoint. For a Dedicated IP entry in the Servers Tab GroupList, get all the groups the user has access to.
        /// </summary>
        Task<DedicatedIpList[]> GetDedicatedIpGroups();

        /// <summary>
        /// Data endpoint: dedicated_ip. For a Dedicated IP entry in the Servers Tab GroupList, get the full list of dedicated IPs
        /// </summary>
        IReadOnlyList<DedicatedIpServerListEntry> GetDedicatedIpEntries(IEnumerable<DedicatedIpList> dedicatedIps);

        /// <summary>
        /// Get the full list of dedicated servers to be displayed after the user has selected a location on the back page
        /// </summary>
        IReadOnlyList<DedicatedServerListEntry> GetDedicatedServerEntries(IEnumerable<BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.DedicatedServer> servers);
        /// <summary>
        /// Server groups the user can pick as a preferred group.
        /// </summary>
        IEnumerable<ServerGrouptListEntry> GetAvailableServerGroupEntries();
        /// <summary>
        /// VPN protocols the user can pick in settings.
        /// </summary>
        IEnumerable<VpnProtocolEntry> GetConnectionProtocolEntries();
        /// <summary>
        /// Countries offering servers for the given group.
        /// </summary>
        Task<IEnumerable<CountryGroupListEntry>> GetCountryEntriesForGroup(ServerGroup group);
        /// <summary>
        /// Cities in the given country that offer servers for the group.
        /// </summary>
        Task<IReadOnlyList<CityGroupListEntry>> GetCityEntriesForCountry(ServerGroup group, int countryId);

        /// <summary>
        /// Get a settings object for a given country. This performs a fallback to recommended country for ServerGroup.AllCountries.
        /// </summary>
        Task<CountrySettings> GetCountrySettingsForCountry(IEnumerable<CountryGroupListEntry> countries, ServerGroup serverGroup);

        /// <summary>
        /// Returns the <see cref="CityGroupListEntry"/> corresponding to the preferred city.
        /// Returns the first city if the preferred doesn't exist.
        /// </summary>
        Task<CityGroupListEntry> GetSettingsCity(IEnumerable<CityGroupListEntry> cities);

        /// <summary>
        /// Get a settings object for a dedicated IP
        /// </summary>
        Task<DedicatedIpServerListEntry> GetDedicatedIpServer(IEnumerable<DedicatedIpServerListEntry> dedicatedIpServers);
    }
}
