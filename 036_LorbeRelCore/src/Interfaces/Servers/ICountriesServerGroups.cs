/*
 * Narrows server groups to country groups, returned asynchronously as an array.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

public interface ICountriesServerGroups : IServerGroups
{
    Task<ICountryServerGroup[]> Groups();
}
