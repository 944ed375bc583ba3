/*
 * Defines a WCF service contract with one asynchronous operation returning a boolean.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ServiceChannelStatus
{
    [ServiceContract]
    public interface IServicePingProxy
    {
        /// <summary>
        /// Request-reply, so callers await the service's boolean result.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<bool> Ping();
    }
}
