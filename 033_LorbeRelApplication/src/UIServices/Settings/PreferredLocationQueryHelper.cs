/*
 * Builds the lists and preselections for a preferred-location settings screen: server groups,
 * countries and cities for a group, dedicated IP entries and dedicated servers, each sorted by
 * display name. Countries, cities and dedicated IPs come from the server store, and location names
 * go through the location name translator only while the connection feature config enables
 * translations. That flag is read again on each call. The saved preferred-location query is read
 * from persisted settings to decide which country, city or dedicated IP entry is preselected and
 * whether a city list is shown.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Helpers;
using Country = LorbeRel.Core.Models.Servers.Country;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Application.UIServices.Settings;

public class PreferredLocationQueryHelper : IPreferredLocationQueryHelper
{
    private readonly LorbeRel.Application.Localization.Interfaces.ITranslationProvider _translationProvider;
    private readonly IServerStore _serverStore;
    private readonly IPreferredLocationPersistedSettings _preferredLocationPersistedSettings;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly LocationNamesResource _locationNamesResource;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;

    public PreferredLocationQueryHelper(
        IServerStore serverStore,
        LorbeRel.Application.Localization.Interfaces.ITranslationProvider translationProvider,
        IPreferredLocationPersistedSettings preferredLocationPersistedSettings,
        ILocationNameTranslator locationNameTranslator,
        LocationNamesResource locationNamesResource,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IServerDisplayNameFormatter serverDisplayNameFormatter)
    {
        _translationProvider = translationProvider;
        _serverStore = serverStore;
        _preferredLocationPersistedSettings = preferredLocationPersistedSettings;
        _locationNameTranslator = locationNameTranslator;
        _locationNamesResource = locationNamesResource;
        _featureConfig = featureConfig;
        _serverDisplayNameFormatter = serverDisplayNameFormatter;
    }

    /// <summary>
    /// Read through the options monitor on every access, so a config change affects the next list
    /// built without recreating this helper.
    /// </summary>
    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;
    /// <summary>
    /// A new case-insensitive comparer is created per use from the resource's current culture, so
    /// sorting follows a culture switch made after construction.
    /// </summary>
    private StringComparer DisplayNameComparer => StringComparer.Create(_locationNamesResource.CurrentCulture, true);

    public IEnumerable<VpnProtocolEntry> GetConnectionProtocolEntries()
    {
        // Sorted descending by enum value, so the protocol with the highest value comes first. Only
        // the protocols with a title are rows; the appended members that alias none of them are not.
        return LorbeRel.Shared.CollectionExtensions.GetEnumValues<ConnectionProtocol>()
            .Select(c => new VpnProtocolEntry(c))
            .Where(c => c.TitleKey != LorbeRel.Resources.TranslationKeys.Unknown)
            .OrderByDescending(c => c.ConnectionProtocol);
    }

    public async Task<IEnumerable<CountryGroupListEntry>> GetCountryEntriesForGroup(ServerGroup group)
    {
        // Sorting uses the entry text, which may be translated, not the raw country name, so the
        // order matches what the user sees.
        return (await GetCountriesForGroup(group))
            .Select(CreateCountryEntry)
            .OrderBy(x => x.Text, DisplayNameComparer);
    }

    public async Task<IReadOnlyList<CityGroupListEntry>> GetCityEntriesForCountry(
        ServerGroup group,
        int countryId)
    {
        // A null result from the store is treated as no cities, which gives an empty list.
        var cities = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(group, countryId);
        return CreateCityEntries(cities ?? Array.Empty<City>());
    }

    public IEnumerable<ServerGrouptListEntry> GetAvailableServerGroupEntries()
    {
        // NONE is excluded, and the remaining groups follow their custom enum order rather than
        // their numeric values.
        return LorbeRel.Shared.CollectionExtensions.GetEnumValues<ServerGroup>()
            .Where(x => x != ServerGroup.NONE)
            .OrderBy(x => x.GetEnumCustomOrder())
            .Select(c => new ServerGrouptListEntry(c, _translationProvider));
    }

    /// <summary>
    /// A null list gives the empty settings, and no saved country gives the default with pinned
    /// items selected. A saved country missing from the list gives the default with the city
    /// selection flagged for reset, and a match loads that country's cities.
    /// </summary>
    public async Task<CountrySettings> GetCountrySettingsForCountry(
        IEnumerable<CountryGroupListEntry> countries,
        ServerGroup serverGroup)
    {
        if (countries is null)
        {
            return CountrySettings.Empty;
        }

        var query = await GetAutoConnectQuery();
        if (!query.CountryId.HasValue)
        {
            return CreateDefaultCountrySettings();
        }

        // Matches on country ID alone; if the list holds duplicate IDs, the first entry wins.
        var country = countries.FirstOrDefault(x => x.Country.CountryID == query.CountryId);
        if (country is null)
        {
            return CreateDefaultCountrySettings(selectedCityReset: true);
        }

        return await CreateCountrySettings(serverGroup, country);
    }

    /// <summary>
    /// Both pinned items are selected and no country or city list is set; the flag tells the caller
    /// whether a previously chosen city must be cleared.
    /// </summary>
    private CountrySettings CreateDefaultCountrySettings(bool selectedCityReset = false)
    {
        return new CountrySettings
        {
            IsPinnedItemCountrySelected = true,
            IsPinnedItemCityIpSelected = true,
            SelectedCityReset = selectedCityReset,
            ShowCity = false,
            Country = null,
            Cities = null
        };
    }

    private async Task<CountrySettings> CreateCountrySettings(
        ServerGroup serverGroup,
        CountryGroupListEntry country)
    {
        var cities = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(serverGroup, country.Country.CountryID);
        // The city picker appears only when the country has more than one city; with one city or
        // none, ShowCity is false and Cities is null. IsPinnedItemCityIpSelected keeps its default
        // value here.
        return new CountrySettings
        {
            ShowCity = cities is not null && cities.Length > 1,
            Cities = cities is not null && cities.Length > 1 ? CreateCityEntries(cities) : null,
            SelectedCityReset = false,
            IsPinnedItemCountrySelected = false,
            Country = country
        };
    }

    private async Task<Country[]> GetCountriesForGroup(ServerGroup serverGroup)
    {
        return await _serverStore.GetCountriesForCategoryByServerGroup(serverGroup);
    }

    private CountryGroupListEntry CreateCountryEntry(Country country)
    {
        // With translation on, the translator receives the country code and the stored name as its
        // fallback; with it off, the stored name is used as is.
        var countryName = IsTranslationEnabled
            ? _locationNameTranslator.Country(country.CountryCode, country.CountryName)
            : country.CountryName;
        return new CountryGroupListEntry(country, countryName);
    }

    private List<CityGroupListEntry> CreateCityEntries(IEnumerable<City> cities)
    {
        return cities
            .Select(CreateCityEntry)
            .OrderBy(x => x.Text, DisplayNameComparer)
            .ToList();
    }

    private CityGroupListEntry CreateCityEntry(City city)
    {
        var cityName = IsTranslationEnabled
            ? _locationNameTranslator.City(city.CityCode, city.CityName)
            : city.CityName;
        return new CityGroupListEntry(city, cityName);
    }

    private Task<VpnServerQuery> GetAutoConnectQuery()
    {
        return _preferredLocationPersistedSettings.GetPreferredLocationQuery();
    }

    public async Task<CityGroupListEntry?> GetSettingsCity(IEnumerable<CityGroupListEntry> cities)
    {
        var query = await GetAutoConnectQuery();
        // Gives null when no city is saved, when the saved city is not in the list, or when the
        // list itself is null.
        return query.CityId.HasValue
            ? cities?.FirstOrDefault(x => x.City.CityId == query.CityId)
            : null;
    }

    public async Task<DedicatedIpServerListEntry?> GetDedicatedIpServer(IEnumerable<DedicatedIpServerListEntry> dedicatedIpServers)
    {
        var query = await GetAutoConnectQuery();
        // A search runs when the saved group is dedicated IP or a specific server ID is stored,
        // matching on that ID. Unlike the city lookup, the list is not null-checked, so callers
        // must pass a non-null sequence.
        return query.ServerGroup == ServerGroup.DEDICATED_IP || query.SpecificServerID.HasValue
            ? dedicatedIpServers.FirstOrDefault(x => x.ServerDedicatedIpList.ServerID == query.SpecificServerID)
            : null;
    }

    public async Task<DedicatedIpList[]> GetDedicatedIpGroups()
    {
        // A null result from the store becomes an empty array, so callers can enumerate it
        // directly.
        return await _serverStore.GetDedicatedIpServers() ?? Array.Empty<DedicatedIpList>();
    }

    public IReadOnlyList<DedicatedIpServerListEntry> GetDedicatedIpEntries(
        IEnumerable<DedicatedIpList> dedicatedIps)
    {
        // Each country name is computed once per item and used both as the sort key and in the
        // display name; entries with the same country are ordered by server number.
        return dedicatedIps
            .Select(x => (DedicatedIp: x, CountryName: DedicatedIpCountryName(x)))
            .OrderBy(x => x.CountryName, DisplayNameComparer)
            .ThenBy(x => x.DedicatedIp.ServerNumber)
            .Select(x => new DedicatedIpServerListEntry(x.DedicatedIp, DedicatedIpDisplayName(x.DedicatedIp, x.CountryName)))
            .ToList();
    }

    private string DedicatedIpCountryName(DedicatedIpList dedicatedIp)
    {
        // The trimmed ServerNameSplited is the untranslated country name and also the translator's
        // fallback.
        var fallbackCountryName = dedicatedIp.ServerNameSplited.Trim();
        if (!IsTranslationEnabled)
        {
            return fallbackCountryName;
        }

        return _locationNameTranslator.Country(dedicatedIp.CountryCode, fallbackCountryName);
    }

    private string DedicatedIpDisplayName(DedicatedIpList dedicatedIp, string countryName)
    {
        // With translation off, the stored ServerName is shown unchanged. With it on, the name is
        // rebuilt from the translated country: country Spain with server number 3 gives "Spain
        // #3", while a number of 0 or less gives just "Spain".
        if (!IsTranslationEnabled)
        {
            return dedicatedIp.ServerName;
        }

        return dedicatedIp.ServerNumber > 0
            ? $"{countryName} #{dedicatedIp.ServerNumber}"
            : countryName;
    }

    public IReadOnlyList<DedicatedServerListEntry> GetDedicatedServerEntries(
        IEnumerable<BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.DedicatedServer> servers)
    {
        // Only connectable servers are listed, sorted by country name (translated when enabled)
        // and then by the number parsed from the server name. Each label comes from the display
        // name formatter applied to the mapped server description.
        var items = servers
            .Where(x => x.IsConnectableServer)
            .OrderBy(DedicatedServerCountryName, DisplayNameComparer)
            .ThenBy(x => ServerNumberExtractor.ExtractServerNumber(x.Name))
            .Select(server => new DedicatedServerListEntry(
                server,
                _serverDisplayNameFormatter.Format(ServerDescriptionMapper.MapToServerDescription(server))))
            .ToList();

        return items;
    }

    private string DedicatedServerCountryName(BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.DedicatedServer server)
    {
        // The location country's name is passed as the fallback alongside its code when
        // translation is on.
        var country = server.Location.Country;
        return IsTranslationEnabled
            ? _locationNameTranslator.Country(country.Code, country.Name)
            : country.Name;
    }
}
