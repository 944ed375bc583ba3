/*
 * Declares a remote VPN service client with events for state changes, errors and
 * reconnect-on-error, all using proxy argument types.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IVpnServiceRemote
    {
        void AttachSynchronizationContext(SynchronizationContext context);
        event EventHandler<VpnStateChangedArgsProxy> VpnStateChangedEvent;
        event EventHandler<VpnErrorOccurredArgsProxy> VpnErrorOccurredEvent;
        event EventHandler<VpnReconnectOnErrorOccurredEventArgsProxy> VpnReconnectOnErrorOccurredEvent;
        /// <summary>
        /// Connect, Disconnect and GetCurrentConnection each take a flag choosing gRPC and a retry
        /// count, and only Connect accepts a cancellation token.
        /// </summary>
        Task Connect(VpnConnectionProxy serverConnection, bool useGrpc, int retryCount, CancellationToken ct = default);
        Task Disconnect(bool useGrpc, int retryCount);
        Task<VpnConnectionStatusProxy> GetCurrentConnection(bool useGrpc, int retryCount);
    }
}
