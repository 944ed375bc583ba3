/*
 * Decides whether a connection target in the server list matches the user's search text. Matches
 * dispatches on the target's type to country, city, server or dedicated-IP matchers, and
 * speciality wrappers reuse the matcher of the location they wrap. Each matcher combines
 * case-insensitive name and code checks with country aliases and, only while the feature
 * configuration enables it, translated location names. Server matching is stricter than the others
 * and needs digits in the text, so plain place names list countries and cities rather than
 * individual servers.
 */
using System.Linq;
using Microsoft.Extensions.Options;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;

namespace LorbeRel.Application.ViewModels.Servers.ServerList
{
    public class ConnectionTargetSearchFilter(
        ICountryAliasProvider countryAliasProvider,
        ILocationNameSearch locationNameSearch,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
        : IConnectionTargetSearchFilter
    {
        /// <summary>
        /// Read through CurrentValue on every use, so a configuration change applies to the next
        /// match without rebuilding the filter.
        /// </summary>
        private bool IsTranslationEnabled => featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

        public bool Matches(IConnectionTarget item, string filter)
        {
            // With empty or whitespace text, cities and servers, plain or speciality, are hidden,
            // and every other target type is kept.
            if (filter.IsNullOrWhiteSpace())
            {
                return item is not (Server or City or SpecialityCity or SpecialityServer);
            }

            if (item is Country country)
            {
                return MatchesCountry(country, filter);
            }

            if (item is City city)
            {
                return MatchesCity(city, filter);
            }

            if (item is Server server)
            {
                return MatchesServer(server, filter);
            }

            // A speciality fastest-country entry is excluded from the country arm; types with no
            // arm never match.
            return item switch
            {
                SpecialityCountry { Country: var specialityCountry } and not SpecialityFastestCountry => MatchesCountry(specialityCountry, filter),
                SpecialityCity { City: var specialityCity } => MatchesCity(specialityCity, filter),
                SpecialityServer { Server: var specialityServer } => MatchesServer(specialityServer, filter),
                DedicatedIpServer dedicatedIp => MatchesDedicatedIp(dedicatedIp, filter),
                _ => false
            };
        }

        private bool MatchesCountry(Country country, string filter) =>
            country.Name.ContainsIgnoringCase(filter) ||
            country.CountryCode.ContainsIgnoringCase(filter) ||
            countryAliasProvider.HasMatchingAlias(country.CountryCode, filter) ||
            MatchesTranslatedCountry(country.CountryCode, filter);

        private bool MatchesCity(City city, string filter) =>
            city.Name.ContainsIgnoringCase(filter) ||
            MatchesTranslatedCity(city, filter) ||
            MatchesSubdivision(city, filter);

        /// <summary>
        /// A dedicated IP can match on its own name, its city name, its server's number rules, or
        /// its country code, aliases and translated names.
        /// </summary>
        private bool MatchesDedicatedIp(DedicatedIpServer dedicatedIp, string filter) =>
            dedicatedIp.Name.ContainsIgnoringCase(filter) ||
            dedicatedIp.City.Name.ContainsIgnoringCase(filter) ||
            MatchesServer(dedicatedIp.Server, filter) ||
            dedicatedIp.Country.CountryCode.ContainsIgnoringCase(filter) ||
            countryAliasProvider.HasMatchingAlias(dedicatedIp.Country.CountryCode, filter) ||
            MatchesTranslatedCountry(dedicatedIp.Country.CountryCode, filter) ||
            MatchesTranslatedCity(dedicatedIp.City, filter);

        private const int MinimumLengthForSubdivisionSearch = 2;

        /// <summary>
        /// One-character text never matches by subdivision; otherwise the subdivision name must
        /// start with the text or its code must equal it, so "ca" matches a code CA.
        /// </summary>
        private static bool MatchesSubdivision(City city, string filter) =>
            filter.Length >= MinimumLengthForSubdivisionSearch &&
            (city.SubdivisionName?.StartsWithIgnoringCase(filter) == true || city.SubdivisionCode?.EqualsIgnoringCase(filter) == true);

        private bool MatchesTranslatedCountry(string countryCode, string filter) =>
            IsTranslationEnabled && locationNameSearch.MatchesCountry(countryCode, filter);

        private bool MatchesTranslatedCity(City city, string filter) =>
            IsTranslationEnabled &&
            (locationNameSearch.MatchesCity(city.CityCode, filter) ||
             locationNameSearch.MatchesSubdivision(city.CountryCode, city.SubdivisionCode, filter));

        private bool MatchesServer(Server server, string filter)
        {
            // Text with no digit never matches a server, which keeps servers out of plain name
            // searches.
            if (!filter.Any(char.IsDigit))
            {
                return false;
            }

            if (server.Name.ContainsIgnoringCase(filter))
            {
                return true;
            }

            // Digits are collected from the text and must prefix the server number, so "CH#12"
            // gives "12", matching server 12 or 123 but not 312; a server without a number fails.
            if (
                server.Number?.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    .StartsWith(GetOnlyDigits(filter), StringComparison.Ordinal) != true)
            {
                return false;
            }

            // The text left after removing digits and '#' and trimming, such as "CH" from "CH#12",
            // must be empty or match a translated country name.
            var textAfterNumber = GetWithoutNumber(filter);

            return textAfterNumber.Length == 0 || MatchesTranslatedCountry(server.CountryCode, textAfterNumber);
        }

        private static string GetOnlyDigits(string filter) =>
            new(filter.Where(char.IsDigit).ToArray());

        /// <summary>
        /// Removes every digit and '#', then trims, so "# 12 foo" becomes "foo".
        /// </summary>
        private static string GetWithoutNumber(string filter) =>
            new string(filter.Where(character =>
                !char.IsDigit(character) && character != '#').ToArray()).Trim();
    }
}
