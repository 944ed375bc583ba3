/*
 * Narrows server groups to city groups, returned asynchronously as an array.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

public interface ICitiesServerGroups : IServerGroups
{
    Task<ICityServerGroup[]> Groups();
}
