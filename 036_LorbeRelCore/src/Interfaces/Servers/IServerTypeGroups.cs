/*
 * Declares queries over one server snapshot: GetCurrentSnapshot is awaited first, then each other
 * member takes that snapshot and returns countries, cities or server groups, optionally filtered
 * by country or group.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers;

public interface IServerTypeGroups
{
    Task<ICachedSnapshot> GetCurrentSnapshot();

    CityModel[] CountryCities(ICachedSnapshot cache, CountryModel countryModel);

    CountryModel[] ServerCountries(ICachedSnapshot cache);

    CityModel[] AllCities(ICachedSnapshot cache);

    CountryModel[] GroupCountries(ICachedSnapshot cache, ServerGroup group);

    CityModel[] GroupCountryCities(ICachedSnapshot cache,
        ServerGroup group,
        CountryModel countryModel);

    ServerGroup[] ServerGroups(ICachedSnapshot cache);
}
