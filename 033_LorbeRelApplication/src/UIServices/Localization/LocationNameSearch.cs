/*
 * Tests whether a location's name, in any shipped language, contains a search filter. Each public
 * method returns false for an empty code and otherwise builds the resource key from its codes.
 * MatchesAnyLanguage looks that key up in every shipped culture and stops at the first translated
 * name that contains the filter under loose comparison options.
 */
using System.Globalization;
using System.Linq;
using LorbeRel.Core.Interfaces.Localization;

namespace LorbeRel.Application.UIServices.Localization;

public class LocationNameSearch : ILocationNameSearch
{
    /// <summary>
    /// Case, diacritics, symbols and character width are ignored, so a filter "oster" finds a name
    /// such as "Österreich".
    /// </summary>
    private const CompareOptions MatchOptions =
        CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreSymbols | CompareOptions.IgnoreWidth;

    private static readonly CompareInfo _compareInfo = CultureInfo.InvariantCulture.CompareInfo;

    private readonly LocationNamesResource _resource;

    public LocationNameSearch(LocationNamesResource resource)
    {
        _resource = resource;
    }

    public bool MatchesCountry(string countryCode, string filter)
    {
        return !string.IsNullOrEmpty(countryCode) &&
               MatchesAnyLanguage(LocationTranslationKeys.Country(countryCode), filter);
    }

    public bool MatchesCity(string cityCode, string filter)
    {
        return !string.IsNullOrEmpty(cityCode) && MatchesAnyLanguage(LocationTranslationKeys.City(cityCode), filter);
    }

    public bool MatchesSubdivision(string countryCode, string subdivisionCode, string filter)
    {
        return !string.IsNullOrEmpty(countryCode) && !string.IsNullOrEmpty(subdivisionCode) &&
               MatchesAnyLanguage(LocationTranslationKeys.Subdivision(countryCode, subdivisionCode), filter);
    }

    private bool MatchesAnyLanguage(string key, string filter)
    {
        // A filter that compares equal to an empty string under these options, such as one made
        // only of spaces or punctuation, would otherwise match every name.
        if (string.IsNullOrEmpty(filter) ||
            _compareInfo.Compare(filter, string.Empty, MatchOptions) == 0 || filter.Any(char.IsDigit))
        {
            // Numbers are deliberately excluded from matching: numeric searches remain reserved for
            // server-number searches, so e.g. "USA #2" does not match as a country "USA" + number search.
            return false;
        }

        foreach (var culture in _resource.ShippedCultures)
        {
            var translatedName = _resource.Lookup(key, culture);
            // A null result, either no entry or a resource that failed to load, skips that
            // culture.
            if (translatedName is not null &&
                _compareInfo.IndexOf(translatedName, filter, MatchOptions) >= 0)
            {
                return true;
            }
        }

        return false;
    }
}
