/*
 * WCF contract with one request-reply call that returns information about the main network
 * adapter.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Models.NetworkAdapter;

namespace LorbeRel.ServiceProxy.NetworkAdapter
{
    [ServiceContract]
    public interface INetworkAdapterTypeInformationProxy
    {
        [OperationContract]
        Task<NetworkAdapterTypeInformation> GetMainNetworkAdapterInformation();
    }
}
