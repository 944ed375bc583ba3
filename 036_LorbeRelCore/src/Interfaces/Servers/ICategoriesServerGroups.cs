/*
 * Narrows server groups to category groups, returned asynchronously as an array.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

public interface ICategoriesServerGroups : IServerGroups
{
    Task<ICategoryServerGroup[]> Groups();
}
