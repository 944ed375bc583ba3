/*
 * Async listener for server group changes; "in T" makes it contravariant.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers;

public interface IListenServerGroupChanged<in T>
{
    Task OnServerGroupChanged(T newGroup);
}
