/*
 * The same three VPN event handlers as the WCF callback contract, declared as a plain interface
 * with no attributes.
 */
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.ServiceProxy.Vpn
{
    public interface IVpnEventsCallbackGrpc
    {
        void OnStateChanged(VpnStateChangedArgsProxy e);

        void OnErrorOccured(VpnErrorOccuredArgsProxy e);

        void OnVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e);
    }
}
