/*
 * Translates country, city and subdivision codes into names, each taking a fallback string;
 * subdivisions also need the country code.
 */
namespace LorbeRel.Core.Interfaces.Localization;

public interface ILocationNameTranslator
{
    string Country(string countryCode, string fallback);

    string City(string cityCode, string fallback);

    string Subdivision(string countryCode, string subdivisionCode, string fallback);
}
