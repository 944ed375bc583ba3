/*
 * Declares two-way lookup between country names and codes, plus lists of every code and every
 * name.
 */
namespace LorbeRel.Infrastructure.Map
{
    public interface ICountryCodeRepository
    {
        string GetCountryCode(string countryName);

        string GetCountryName(string countryCode);

        string[] GetAllCountryCodes();

        string[] GetAllCountryNames();
    }
}
