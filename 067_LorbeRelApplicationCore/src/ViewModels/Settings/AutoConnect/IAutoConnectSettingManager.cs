/*
 * Reads and changes auto-connect settings: the active auto-connect types, a stored server query, a
 * fastest flag and the connection protocol. It also offers lookups of server groups, countries,
 * cities and dedicated IP entries for building the available choices.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public interface IAutoConnectSettingManager
    {
        /// <summary>
        /// Receives the previous types alongside the new ones, rather than the new ones alone.
        /// </summary>
        Task SetMultipleAutoConnectType(AutoConnectType[] previousTypes, AutoConnectType[] newTypes);

        AutoConnectType[] GetCurrentAutoConnectTypes();

        ConnectionProtocol GetSettingsConnectionProtocol();
        IEnumerable<ServerGroup> GetAvailableServerGroups();

        Task<CountryList[]> GetCountriesForGroup(ServerGroup serverGroup);

        Task<CountrySettings> GetCountrySettingsForCountry(IEnumerable<CountryGroupListEntry> countries, ServerGroup serverGroup);

        Task<CityList[]> GetCityForCountryAndServerGroup(int countryID, ServerGroup serverGroup);

        /// <summary>
        /// Picks one entry from the supplied list instead of fetching it, as GetSettingsCity does
        /// for cities.
        /// </summary>
        DedicatedIpServerListEntry GetDedicatedIpServer(IEnumerable<DedicatedIpServerListEntry> dedicatedIpServers);

        CityGroupListEntry GetSettingsCity(IEnumerable<CityGroupListEntry> cities);

        Task<DedicatedIpList[]> GetDedicatedIpGroups();

        Task<bool> ResolveThreatProtectionCompatability(ConnectionProtocol newSelectedProtocol);

        Task HandleProtocolChange(ConnectionProtocol newSelectedProtocol);

        VpnServerQuery GetAutoConnectQuery();


        void SetAutoConnectQuery(VpnServerQuery query);

        bool GetAutoConnectFastest();

        void SetAutoConnectFastest(bool fastest);
    }
}
