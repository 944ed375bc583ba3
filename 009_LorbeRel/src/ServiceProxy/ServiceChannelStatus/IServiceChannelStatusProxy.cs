/*
 * WCF contract with two request-reply calls that report whether the service is ready and whether a
 * restart is needed.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ServiceChannelStatus
{
    [ServiceContract]
    public interface IServiceChannelStatusProxy
    {
        [OperationContract(IsOneWay = false)]
        Task<bool> IsServiceReady();

        [OperationContract(IsOneWay = false)]
        Task<bool> IsRestartNeeded();
    }
}
