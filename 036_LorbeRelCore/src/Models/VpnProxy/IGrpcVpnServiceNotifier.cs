/*
 * Callback contract with one method for each of three VPN proxy argument types: state changes,
 * errors, and reconnects after errors.
 */
namespace LorbeRel.Core.Models.VpnProxy
{
    public interface IGrpcVpnServiceNotifier
    {
        void OnVpnStateChanged(VpnStateChangedArgsProxy vpnStateChangedArgs);
        void VpnErrorOccured(VpnErrorOccuredArgsProxy vpnErrorOccuredArgs);
        void VpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy vpnReconnectOnErrorOccurredEventArgs);        
    }
}
