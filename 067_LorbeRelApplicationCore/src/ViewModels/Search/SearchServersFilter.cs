/*
 * Turns search text into result view models for the search list. Text containing '#' or a digit is
 * treated as a server search with no minimum length. Otherwise at least three characters are
 * needed, and matching countries (plus their cities when a country has more than one) are combined
 * with matching cities. Results are deferred sequences sorted by Name, and each item gets a
 * side-panel group descriptor naming its kind.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using IServerGroup = LorbeRel.Core.Interfaces.Servers.IServerGroup;
using ServerDescription = LorbeRel.Core.Models.Servers.ServerDescription;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public class SearchServersFilter
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _settings;
        private readonly ITranslationProvider _translationProvider;

        public SearchServersFilter(IUiVpnConnection uiVpnConnection, IAppSettingsManager settings, ITranslationProvider translationProvider)
        {
            _uiVpnConnection = uiVpnConnection;
            _settings = settings;
            _translationProvider = translationProvider;
        }

        
        public async Task<IEnumerable<SearchItemViewModel>> Filter(IServers servers, 
            ICountriesServerGroups countries, ICitiesServerGroups cities, string searchValue)
        {
            // Server mode is chosen before the length check: "1" or "#" already searches servers,
            // while "fr" returns nothing.
            if (IsSearchingServer(searchValue))
            {
                return FindServers(await servers.Servers(), searchValue).OrderBy(x => x.Name);
            }

            // For example, "fr" (2 characters) returns an empty result, while "fra" searches
            // countries and cities.
            if (searchValue.Length < 3)
            {
                return Enumerable.Empty<SearchItemViewModel>();
            }

            // All matching is case-insensitive substring matching. The final sort by Name mixes
            // countries and cities together; SearchResultsViewModel later regroups them by kind.
            var countriesHierarchy = FindCountriesWithRegions(await countries.Groups(), await cities.Groups(), searchValue);
            var regions = FindRegions(await cities.Groups(), searchValue);
            
            return countriesHierarchy.Concat(regions)
                .OrderBy(x => x.Name);
        }

        private IEnumerable<SearchItemViewModel> FindCountriesWithRegions(IEnumerable<ICountryServerGroup> countries, IEnumerable<ICityServerGroup> cities, string searchValue)
        {
            // Cities are listed once, so each matching country can scan them without
            // re-enumerating the source.
            var citiesList = cities.ToList();
            foreach (var country in countries)
            {
                var countryName = country.Name;
                if (countryName.ContainsIgnoringCase(searchValue))
                {
                    var countryCities = citiesList.Where(x => x.CountryName.EqualsIgnoringCase(countryName)).ToList();
                    // A country with a single city yields only its country row; with two or more,
                    // each city is yielded as a region row ahead of the country row. A city
                    // belongs to a country when its CountryName equals the country's Name,
                    // ignoring case.
                    if (countryCities.Count() > 1)
                    {
                        foreach (var city in countryCities)
                        {
                            yield return new SearchRegionResultViewModel(city, _uiVpnConnection,
                                new SidePanelGroupDescriptor(TranslationKeys.Cities, _translationProvider));
                        }
                    }
                    
                    yield return new SearchGroupResultViewModel(country, _uiVpnConnection,
                        new SidePanelGroupDescriptor(TranslationKeys.Countries, _translationProvider));
                }
            }
        }

        private IEnumerable<SearchItemViewModel> FindServers(IEnumerable<ServerDescription> servers, string searchValue)
        {
            foreach (var server in servers)
            {
                // Overloaded servers never appear in search results.
                if (server.MetaData.IsOverloaded())
                {
                    continue;
                }
                
                // Substring match on the server name, ignoring case; for example, "#12" matches
                // both "DE#12" and "DE#120".
                if (server.ServerConnectRelatedInfo.Name.ContainsIgnoringCase(searchValue))
                {
                    yield return new SearchServerResultViewModel(server, _uiVpnConnection,
                        new SidePanelGroupDescriptor(TranslationKeys.SpecialtyServers, _translationProvider), _settings);
                }
            }
        }
        
        private IEnumerable<SearchItemViewModel> FindRegions(IEnumerable<ICityServerGroup> cities, string searchValue)
        {
            foreach (var city in cities)
            {
                if (city.Name.ContainsIgnoringCase(searchValue))
                {
                    yield return new SearchRegionResultViewModel(city, _uiVpnConnection,
                        new SidePanelGroupDescriptor(TranslationKeys.Cities, _translationProvider));
                }
            }
        }

        private static bool IsSearchingServer(string searchValue)
        {
            // "de#" and "de1" are server searches; "germany" is not.
            return searchValue.Contains("#") || searchValue.Any(char.IsDigit);
        }
    }
}
