/*
 * Asynchronously returns the popular countries as an array of strings.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Servers
{
    public interface IPopularCountriesRepository
    {
        Task<string[]> GetPopularCountries();
    }
}
