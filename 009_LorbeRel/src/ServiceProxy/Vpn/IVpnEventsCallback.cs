/*
 * Callback contract the service invokes on the client for VPN state changes, errors and
 * reconnect-on-error events; all three are one-way, so the service does not wait.
 */
using System.ServiceModel;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.ServiceProxy.Vpn
{
    [ServiceContract]
    public interface IVpnEventsCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnStateChanged(VpnStateChangedArgsProxy e);

        [OperationContract(IsOneWay = true)]
        void OnErrorOccured(VpnErrorOccuredArgsProxy e);

        [OperationContract(IsOneWay = true)]
        void OnVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e);
    }
}
