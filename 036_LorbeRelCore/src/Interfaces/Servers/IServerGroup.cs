/*
 * A named server group that yields a server query and its child groups.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers;

public interface IServerGroup
{
    VpnServerQuery Query();
    string Name { get; }
    Task<IServerGroup[]> Groups();
}
