/*
 * Tests whether a filter string matches a country, city or subdivision; subdivisions are
 * identified together with their country code.
 */
namespace LorbeRel.Core.Interfaces.Localization;

public interface ILocationNameSearch
{
    bool MatchesCountry(string countryCode, string filter);

    bool MatchesCity(string cityCode, string filter);

    bool MatchesSubdivision(string countryCode, string subdivisionCode, string filter);
}
