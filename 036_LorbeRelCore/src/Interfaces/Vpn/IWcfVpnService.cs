using LorbeRel.Core.Models.VpnProxy;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Vpn
{
    /// <summary>
    /// The service's VPN connection manager as the client reaches it: over WCF, or over gRPC when
    /// the client communication protocol says so. The useGrpc arguments are not used by the
    /// implementation.
    /// </summary>
    public interface IWcfVpnService
    {
        void AttachSynchronizationContext(SynchronizationContext context);
        Task Connect(VpnConnectionProxy serverConnection, bool useGrpc);
        Task Disconnect(bool useGrpc);
        Task<VpnConnectionStatusProxy> GetCurrentConnection(bool useGrpc);

        event EventHandler<VpnStateChangedArgsProxy> VpnStateChangedEvent;
        event EventHandler<VpnErrorOccuredArgsProxy> VpnErrorOccuredEvent;
        event EventHandler<VpnReconnectOnErrorOccurredEventArgsProxy> VpnReconnectOnErrorOccurredEvent;
    }
}
