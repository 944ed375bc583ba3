/*
 * Maps country names and codes in both directions and lists all of each.
 */
namespace LorbeRel.Core.Interfaces.Map;

public interface ICountryCodeRepository
{
    string GetCountryCode(string countryName);

    string GetCountryName(string countryCode);

    string[] GetAllCountryCodes();

    string[] GetAllCountryNames();
}
