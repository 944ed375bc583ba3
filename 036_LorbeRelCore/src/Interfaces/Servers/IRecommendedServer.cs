/*
 * Declares async retrieval of one recommended server's description.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers
{
    public interface IRecommendedServer
    {
        Task<ServerDescription> GetRecommendedServer();
    }
}
