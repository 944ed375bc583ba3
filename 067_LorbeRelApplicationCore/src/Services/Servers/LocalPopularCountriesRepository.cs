/*
 * Supplies a fixed list of five country names as the popular countries, returning the same array
 * instance in an already-completed task.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class LocalPopularCountriesRepository : IPopularCountriesRepository
    {
        private readonly string[] _popularCountries = { "United States", "United Kingdom", "Canada", "Germany", "France" };

        public Task<string[]> GetPopularCountries()
        {
            return Task.FromResult(_popularCountries);
        }
    }
}
