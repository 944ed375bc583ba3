/*
 * WCF contract for threat protection: start is one-way and returns no reply, while stop and the
 * running check wait for the service to answer.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ThreatProtection
{
    [ServiceContract]
    public interface IThreatProtectionProxy
    {
        /// <summary>
        /// Unlike the plain threat protection interface, start takes no version argument here.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task StartThreatProtectionService();

        [OperationContract(IsOneWay = false)]
        Task StopThreatProtectionService();

        /// <summary>
        /// Determines whether the threat protection service is running.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        Task<bool> IsRunning();
    }
}
