/*
 * WCF contract for split tunneling: settings are sent one-way with no reply, while the status is
 * fetched by request-reply.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.ServiceProxy.SplitTunneling
{
    [ServiceContract]
    public interface ISplitTunnelingProxy
    {
        [OperationContract(IsOneWay = true)]
        Task SetSplitTunnelingSettings(SplitTunnelingSettingsProxy settings);

        [OperationContract(IsOneWay = false)]
        Task<SplitTunnelingStatus> GetSplitTunnelingStatus();
    }
}
