/*
 * Supplies the auto-connect settings screen with its option lists and with the selection restored
 * from the persisted auto-connect server query. Protocol and server group lists come from enum
 * values, while country, city and dedicated IP data are fetched from the server store for a server
 * group. Each selection method rereads the saved query and matches its country, city or server id
 * against entries passed in, so callers load the lists first and then ask for the matching
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.UIServices.Settings;

public class AutoConnectSettingQueryHelper : IAutoConnectSettingQueryHelper
{
    private readonly ITranslationProvider _translationProvider;
    private readonly IServerStore _serverStore;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;

    public AutoConnectSettingQueryHelper(IServerStore serverStore,
        ITranslationProvider translationProvider, IAutoConnectPersistedSettings autoConnectSettings)
    {
        _translationProvider = translationProvider;
        _serverStore = serverStore;
        _autoConnectSettings = autoConnectSettings;
    }

    /// <summary>
    /// Orders protocols by descending enum value, so the member with the highest underlying value
    /// is listed first.
    /// </summary>
    public IEnumerable<VpnProtocolEntry> GetConnectionProtocolEntries() =>
        LorbeRel.Shared.CollectionExtensions.GetEnumValues<ConnectionProtocol>()
            .Select(c => new VpnProtocolEntry(c))
            .OrderByDescending(c => c.ConnectionProtocol);

    public async Task<IEnumerable<CountryGroupListEntry>> GetCountryEntriesForGroup(ServerGroup group)
    {
        var countries = await GetCountriesForGroup(group);
        return countries.OrderBy(x => x.CountryName).Select(c => new CountryGroupListEntry(c));
    }

    /// <summary>
    /// Drops the enum's default member and orders the rest by their custom order rather than by
    /// numeric value.
    /// </summary>
    public IEnumerable<ServerGrouptListEntry> GetAvailableServerGroupEntries() =>
        LorbeRel.Shared.CollectionExtensions.GetEnumValues<ServerGroup>()
            .Where(x => x != default)
            .OrderBy(x => x.GetEnumCustomOrder())
            .Select(c => new ServerGrouptListEntry(c, _translationProvider));

    /// <summary>
    /// A null list gives CountrySettings.Empty. A saved query with no country id gives the pinned
    /// default, and a country id that is not in the list gives the pinned default with
    /// SelectedCityReset set. Otherwise the matching country is loaded together with its cities.
    /// </summary>
    public async Task<CountrySettings> GetCountrySettingsForCountry(IEnumerable<CountryGroupListEntry>? countries,
        ServerGroup serverGroup)
    {
        if (countries is null)
        {
            return CountrySettings.Empty;
        }

        var query = GetAutoConnectQuery();

        if (!query.CountryId.HasValue)
        {
            return CreateDefaultCountrySettings();
        }

        var country = countries.FirstOrDefault(x => x.Country.CountryID == query.CountryId);

        if (country is null)
        {
            return CreateDefaultCountrySettings(true);
        }

        return await CreateCountrySettings(serverGroup, country);
    }

    private CountrySettings CreateDefaultCountrySettings(bool selectedCityReset = false) =>
        new()
        {
            IsPinnedItemCountrySelected = true,
            IsPinnedItemCityIpSelected = true,
            SelectedCityReset = selectedCityReset,
            ShowCity = false,
            Country = null,
            Cities = null,
        };


    private async Task<CountrySettings> CreateCountrySettings(ServerGroup serverGroup, CountryGroupListEntry country)
    {
        var cities = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(serverGroup, country.Country.CountryID);

        CountrySettings countrySettings = default;
        // A city list is shown only when the country has at least two cities; with one city, none,
        // or a null result, ShowCity is false and Cities is not assigned.
        if (cities is not null && cities.Length > 1)
        {
            countrySettings.ShowCity = true;
            countrySettings.Cities = new List<CityGroupListEntry>(cities.OrderBy(x => x.CityName)
                .Select(c => new CityGroupListEntry(c)));
        }
        else
        {
            countrySettings.ShowCity = false;
        }

        countrySettings.SelectedCityReset = false;
        countrySettings.IsPinnedItemCountrySelected = false;
        countrySettings.Country = country;

        return countrySettings;
    }

    private async Task<Country[]> GetCountriesForGroup(ServerGroup serverGroup)
    {
        return await _serverStore.GetCountriesForCategoryByServerGroup(serverGroup);
    }

    private VpnServerQuery GetAutoConnectQuery() => _autoConnectSettings.GetAutoConnectServerQuery();

    public CityGroupListEntry? GetSettingsCity(IEnumerable<CityGroupListEntry>? cities)
    {
        var query = GetAutoConnectQuery();
        // Returns null when the saved query has no city id, when cities is null, or when no entry
        // has that id.
        return query.CityId.HasValue ? cities?.FirstOrDefault(x => x.City.CityId == query.CityId) : null;
    }

    public DedicatedIpServerListEntry? GetDedicatedIpServer(
        IEnumerable<DedicatedIpServerListEntry> dedicatedIpServers)
    {
        var query = GetAutoConnectQuery();
        // The lookup is skipped only when the query is for another group and also names no
        // specific server. A specific server id under any group, or the dedicated IP group, still
        // triggers the search by server id.
        return query.ServerGroup != ServerGroup.DedicatedIp && !query.SpecificServerID.HasValue
            ? null
            : dedicatedIpServers.FirstOrDefault(x => x.ServerDedicatedIpList.ServerID == query.SpecificServerID);
    }

    public async Task<DedicatedIpList[]> GetDedicatedIpGroups()
    {
        // A null result from the store becomes an empty array, so callers can enumerate it without
        // a null check.
        return (await _serverStore.GetDedicatedIpServers()) ?? Array.Empty<DedicatedIpList>();
    }
}
