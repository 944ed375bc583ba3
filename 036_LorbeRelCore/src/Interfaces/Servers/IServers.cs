/*
 * Declares async retrieval of every server description as an array.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IServers
    {
        Task<ServerDescription[]> Servers();
    }
}
