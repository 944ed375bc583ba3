/*
 * Contract that asynchronously returns countries as a CountryIdentity array.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Servers;

public interface ICountryIdentitiesProvider
{
    Task<CountryIdentity[]> GetCountriesOrderedByPopularity();
}
