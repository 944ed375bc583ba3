/*
 * Contract for a gRPC VPN service: connect with a server connection proxy, disconnect, query the
 * current connection status, and subscribe to state, error and reconnect events. The event
 * argument types match the three callbacks of IGrpcVpnServiceNotifier.
 */
using LorbeRel.Core.Models.VpnProxy;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IGrpcVpnService
    {
        void AttachSynchronizationContext(SynchronizationContext context);
        Task Connect(VpnConnectionProxy serverConnection);
        Task Disconnect();
        Task<VpnConnectionStatusProxy> GetCurrentConnection();

        event EventHandler<VpnStateChangedArgsProxy> VpnStateChangedAction;
        event EventHandler<VpnErrorOccuredArgsProxy> VpnErrorOccuredAction;
        event EventHandler<VpnReconnectOnErrorOccurredEventArgsProxy> VpnReconnectOnErrorOccurredAction;
    }
}
