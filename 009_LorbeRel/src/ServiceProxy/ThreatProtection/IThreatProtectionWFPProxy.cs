/*
 * WCF counterpart to the WFP interface: both calls are one-way, so enabling returns no success
 * result.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.ThreatProtection
{
    [ServiceContract]
    public interface IThreatProtectionWFPProxy
    {
        [OperationContract(IsOneWay = true)]
        Task EnableThreatProtectionWFPRule();

        [OperationContract(IsOneWay = true)]
        Task DisableThreatProtectionWFPRule();
    }
}
