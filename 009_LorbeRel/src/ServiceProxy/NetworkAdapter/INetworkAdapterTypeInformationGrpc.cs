/*
 * Asynchronous queries for information about the main network adapter and for the current
 * ValsaliaAdapterState.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.NetworkAdapter;

namespace LorbeRel.ServiceProxy.NetworkAdapter
{
    public interface INetworkAdapterTypeInformationGrpc
    {
        Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation();
        Task<ValsaliaAdapterState> GetValsaliaAdapterState();
    }
}
