/*
 * WCF duplex contract: connect and disconnect are one-way and return nothing, VPN events reach the
 * client through IVpnEventsCallback, and the current connection is queried request-reply.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.ServiceProxy.Vpn
{
    [ServiceContract(CallbackContract = typeof(IVpnEventsCallback))]
    public interface IVpnConnectionManagerProxy : IChannelRegister
    {
        [OperationContract(IsOneWay = true)]
        Task Connect(VpnConnectionProxy connection);

        [OperationContract(IsOneWay = true)]
        Task Disconnect();

        [OperationContract(IsOneWay = false)]
        Task<VpnConnectionStatusProxy?> GetCurrentConnection();
    }
}
