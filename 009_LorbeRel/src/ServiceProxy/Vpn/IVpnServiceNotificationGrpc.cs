/*
 * Declares the same three VPN event handlers, for state changes, errors and reconnect-on-error, as
 * IVpnEventsCallbackGrpc.
 */
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.ServiceProxy.Vpn
{
    public interface IVpnServiceNotificationGrpc
    {
        void OnStateChanged(VpnStateChangedArgsProxy e);

        void OnErrorOccured(VpnErrorOccuredArgsProxy e);

        void OnVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e);
    }
}
