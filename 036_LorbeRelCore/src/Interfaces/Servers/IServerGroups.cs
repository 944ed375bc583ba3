/*
 * Declares an async source of server groups as an array.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

public interface IServerGroups
{
    Task<IServerGroup[]> Groups();
}
