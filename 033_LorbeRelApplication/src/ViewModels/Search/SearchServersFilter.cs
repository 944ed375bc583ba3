/*
 * Turns a search string into search result view models over servers, countries and cities. A query
 * that contains the prefix or any digit is a server search, matched against server names. Other
 * queries of at least three characters are matched against country names, with matching countries
 * expanded into their cities, and against city names. Each result set is ordered by Name. The Find
 * methods are lazy iterators, so view models are only created when the caller enumerates the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Search
{
    public class SearchServersFilter
    {
        /// <summary>
        /// Removed from both the query and each server name before matching.
        /// </summary>
        private const string SpecificServerNumberPrefix = "#";
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly IAppSettingsManager _settings;
        private readonly ITranslationProvider _translationProvider;

        public SearchServersFilter(IVpnConnectionController vpnConnectionController,
            IAppSettingsManager settings,
            ITranslationProvider translationProvider)
        {
            _vpnConnectionController = vpnConnectionController;
            _settings = settings;
            _translationProvider = translationProvider;
        }

        public async Task<IEnumerable<SearchItemViewModel>> Filter(IServers servers, ICountriesServerGroups countries,
            ICitiesServerGroups cities, string searchValue)
        {
            // For example, "#12" and "ab3" take this path, while "ger" does not.
            if (IsSearchingServer(searchValue))
            {
                var allServers = await servers.Servers();
                return FindServers(allServers, searchValue)
                    .OrderBy(x => x.Name);
            }

            // Only non-server queries reach this check. "ge" returns nothing, while "ger" is
            // searched.
            if (searchValue.Length < 3)
            {
                return Enumerable.Empty<SearchItemViewModel>();
            }

            var allCountries = await countries.Groups();
            var allCities = await cities.Groups();
            var countriesWithRegions = FindCountriesWithRegions(allCountries, allCities, searchValue);
            var regionSearchResults = FindRegions((await cities.Groups()), searchValue);
            // Country-based and city-name results are merged before being ordered by name.
            return countriesWithRegions.Concat(regionSearchResults)
                .OrderBy(x => x.Name);
        }

        private IEnumerable<SearchItemViewModel> FindCountriesWithRegions(
            IEnumerable<ICountryServerGroup> countries,
            IEnumerable<ICityServerGroup> cities,
            string searchValue)
        {
            // Materialized once, because every matching country scans the whole city list.
            var citiesList = cities.ToList();
            foreach (var country in countries)
            {
                string countryName = country.Name;
                if (countryName.ContainsIgnoringCase(searchValue))
                {
                    var citiesOfCurrentCountry = citiesList
                        .Where(x => x.CountryName.EqualsIgnoringCase(countryName))
                        .ToArray();

                    // A country with two or more cities yields each of them before the country
                    // entry itself. With one city or none, only the country is yielded.
                    if (citiesOfCurrentCountry.Length > 1)
                    {
                        foreach (var city in citiesOfCurrentCountry)
                        {
                            yield return new SearchRegionResultViewModel(
                                city, _vpnConnectionController,
                                new SidePanelGroupDescriptor(TranslationKeys.CityHeader, _translationProvider),
                                _translationProvider);
                        }
                    }

                    yield return new SearchGroupResultViewModel(country, _vpnConnectionController,
                        new SidePanelGroupDescriptor(TranslationKeys.CountryHeader, _translationProvider),
                        _translationProvider);
                }
            }
        }

        private IEnumerable<SearchItemViewModel> FindServers(IEnumerable<ServerDescription> servers, string searchValue)
        {
            // For example, "#12" becomes "12", and a query of only "#" becomes empty and matches
            // every server that is not overloaded.
            searchValue = searchValue.Replace(SpecificServerNumberPrefix, "");
            foreach (var server in servers)
            {
                // Overloaded servers are skipped before any name comparison.
                if (server.MetaData.IsOverloaded())
                {
                    continue;
                }

                if (searchValue.IsNullOrEmpty() ||
                    server.ServerConnectRelatedInfo.Name.Replace(SpecificServerNumberPrefix, "")
                        .ContainsIgnoringCase(searchValue))
                {
                    yield return new SearchServerResultViewModel(server, _vpnConnectionController,
                        new SidePanelGroupDescriptor(TranslationKeys.ServerResultsGroup, _translationProvider), _settings,
                        _translationProvider);
                }
            }
        }

        private IEnumerable<SearchItemViewModel> FindRegions(IEnumerable<ICityServerGroup> cities, string searchValue)
        {
            foreach (var city in cities)
            {
                // Case-insensitive substring match on the city's own name, independent of its
                // country.
                if (city.Name.ContainsIgnoringCase(searchValue))
                {
                    yield return new SearchRegionResultViewModel(city, _vpnConnectionController,
                        new SidePanelGroupDescriptor(TranslationKeys.CityHeader, _translationProvider),
                        _translationProvider);
                }
            }
        }

        private static bool IsSearchingServer(string searchValue)
        {
            // Either condition is enough: a "#" anywhere, or a single digit anywhere in the query.
            return searchValue.Contains(SpecificServerNumberPrefix) || searchValue.Any(char.IsDigit);
        }
    }
}
