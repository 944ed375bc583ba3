/*
 * A contract that supplies the lists behind an auto-connect setting. It fetches dedicated IP
 * groups, server groups, protocols and the countries of a group. Its nullable lookups pick one
 * country's settings, a city or a dedicated IP server from lists the caller passes in, and they
 * may return null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.UIServices.Settings;

public interface IAutoConnectSettingQueryHelper
{
    Task<DedicatedIpList[]> GetDedicatedIpGroups();

    IEnumerable<ServerGrouptListEntry> GetAvailableServerGroupEntries();

    IEnumerable<VpnProtocolEntry> GetConnectionProtocolEntries();

    Task<IEnumerable<CountryGroupListEntry>> GetCountryEntriesForGroup(ServerGroup group);

    Task<CountrySettings?> GetCountrySettingsForCountry(
        IEnumerable<CountryGroupListEntry> countries, ServerGroup serverGroup);

    CityGroupListEntry? GetSettingsCity(IEnumerable<CityGroupListEntry> cities);

    DedicatedIpServerListEntry? GetDedicatedIpServer(IEnumerable<DedicatedIpServerListEntry> dedicatedIpServers);
}
