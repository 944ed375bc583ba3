/*
 * Contract for receiving new server groups asynchronously; T is contravariant.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IListenServerGroupsChanged<in T>
    {
        Task OnServerGroupsChanged(T newGroups);
    }
}
