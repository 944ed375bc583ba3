/*
 * Declares callbacks for VPN state changes, errors and reconnect-on-error, using the same argument
 * types as IVpnServiceRemote's three events.
 */
namespace LorbeRel.Core.Models.VpnProxy
{
    public interface IVpnServiceCallbackGrpc
    {
        void OnVpnStateChanged(VpnStateChangedArgsProxy vpnStateChangedArgs);
        void VpnErrorOccurred(VpnErrorOccurredArgsProxy vpnErrorOccurredArgs);
        void VpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy vpnReconnectOnErrorOccurredEventArgs);
    }
}
