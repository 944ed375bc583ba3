/*
 * Contract for asynchronously fetching type information about the main network adapter.
 */
using LorbeRel.Core.Models.NetworkAdapter;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.NetworkAdapter
{
    public interface INetworkAdapterTypeInformationClient
    {
        Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation();
    }
}
