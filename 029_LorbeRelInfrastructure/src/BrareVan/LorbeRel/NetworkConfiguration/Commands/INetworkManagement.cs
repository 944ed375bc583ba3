using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands
{
    public interface INetworkManagement
    {
        /// <summary>
        /// Removes every IPv4 DNS server set on the interface with the given index.
        /// </summary>
        Task<ErrorMessage> ClearDns(uint deviceIndex);
    }
}
