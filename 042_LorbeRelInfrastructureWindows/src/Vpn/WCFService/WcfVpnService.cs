/*
 * Connects, disconnects and reads the current VPN connection, and relays VPN state, error and
 * reconnect notifications from the service to subscribers. Commands are built as a gRPC form on
 * IVpnConnectionManagerGrpc and a WCF form through the base class's Invoke. They are then passed,
 * together with the result of UsesGrpc, to GrpcWithFallback.ExecuteAsync. Notifications arrive
 * through two sets of callback methods, one per implemented callback interface, and both sets
 * raise the same three events. Each callback posts its event to a SynchronizationContext that
 * AttachSynchronizationContext must set first; otherwise it throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.Vpn;
using LorbeRel.Shared;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Infrastructure.Windows.Vpn.WCFService
{
    /// <summary>
    /// ConcurrencyMode.Single makes WCF deliver callbacks to this instance one at a time.
    /// UseSynchronizationContext = false stops WCF from dispatching them onto the creating thread's
    /// context, so the class posts to its own attached context instead.
    /// </summary>
    [System.ServiceModel.CallbackBehavior(
        ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single,
        UseSynchronizationContext = false)]
    public class WcfVpnService :
        CustomManagerClientBase<IVpnConnectionManagerProxy>,
        IWcfVpnService,
        IVpnEventsCallback,
        IVpnServiceCallbackGrpc,
        // the app's IPC server serves it, so the service's state callbacks reach VpnConnectionService
        IGrpcService<IVpnServiceCallbackGrpc>
    {
        private readonly IVpnConnectionManagerGrpc _connectionManager;
        private readonly IClientCommunicationProtocol _clientCommunicationProtocol;
        private const string Endpoint = "lorberel-service/ConnectionManager";

        public event EventHandler<VpnStateChangedArgsProxy> VpnStateChangedEvent;
        public event EventHandler<VpnErrorOccuredArgsProxy> VpnErrorOccuredEvent;
        public event EventHandler<VpnReconnectOnErrorOccurredEventArgsProxy> VpnReconnectOnErrorOccurredEvent;

        /// <summary>
        /// Null until AttachSynchronizationContext is called. Every callback method throws
        /// InvalidOperationException while it is null, so it must be attached before the service
        /// can send notifications.
        /// </summary>
        private SynchronizationContext _synchronizationContext;

        public WcfVpnService(
            InprocChannelFactory channelFactory,
            IServiceController serviceController,
            IVpnConnectionManagerGrpc connectionManager,
            IClientCommunicationProtocol clientCommunicationProtocol)
            : base(channelFactory, Endpoint, serviceController)
        {
            _connectionManager = connectionManager;
            _clientCommunicationProtocol = clientCommunicationProtocol;
        }

        public void OnStateChanged(VpnStateChangedArgsProxy e)
        {
            // Checked before posting, so a callback that arrives before attachment throws instead
            // of raising the event on an arbitrary thread.
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Exceptions.SynchronizationContextIsNotSet);
            }

            // Post queues the handler on the context and returns at once, so the callback does not
            // wait for subscribers. The event field is read when the queued delegate runs; if
            // nobody is subscribed then, nothing happens.
            _synchronizationContext.Post(state => VpnStateChangedEvent?.Invoke(this, e), null);
        }

        public void OnErrorOccured(VpnErrorOccuredArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(state => VpnErrorOccuredEvent?.Invoke(this, e), null);
        }

        public void OnVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(state => VpnReconnectOnErrorOccurredEvent?.Invoke(this, e), null);
        }

        public void AttachSynchronizationContext(SynchronizationContext context)
        {
            // Replaces any earlier context, and later posts go to the new one. Passing null makes
            // every callback throw again.
            _synchronizationContext = context;
        }

        public async Task Connect(VpnConnectionProxy serverConnection, bool useGrpc)
        {
            async Task GrpcCall() => await _connectionManager.Connect(serverConnection);
            async Task WcfCall() => await Invoke(p => p.Connect(serverConnection).Wrap());
            // The transport choice comes from UsesGrpc, which is awaited anew on each command
            // rather than cached.
            bool unidirectionalGrpcEnabled = await _clientCommunicationProtocol.UsesGrpc();
            await GrpcWithFallback.ExecuteAsync(GrpcCall, WcfCall, unidirectionalGrpcEnabled);
        }

        public async Task Disconnect(bool useGrpc)
        {
            async Task GrpcCall() => await _connectionManager.Disconnect();
            async Task WcfCall() => await Invoke(p => p.Disconnect().Wrap());
            bool unidirectionalGrpcEnabled = await _clientCommunicationProtocol.UsesGrpc();
            await GrpcWithFallback.ExecuteAsync(GrpcCall, WcfCall, unidirectionalGrpcEnabled);
        }

        public async Task<VpnConnectionStatusProxy> GetCurrentConnection(bool useGrpc)
        {
            async Task<VpnConnectionStatusProxy> GrpcCall() => await _connectionManager.GetCurrentConnection();
            async Task<VpnConnectionStatusProxy> WcfCall() => await Invoke(p => p.GetCurrentConnection());
            bool unidirectionalGrpcEnabled = await _clientCommunicationProtocol.UsesGrpc();
            return await GrpcWithFallback.ExecuteAsync(GrpcCall, WcfCall, unidirectionalGrpcEnabled);
        }

        /// <summary>
        /// Same body as OnStateChanged; both raise VpnStateChangedEvent, so subscribers see one
        /// event whichever callback set delivers the change.
        /// </summary>
        public void OnVpnStateChanged(VpnStateChangedArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(state => VpnStateChangedEvent?.Invoke(this, e), null);
        }

        public void VpnErrorOccured(VpnErrorOccuredArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(state => VpnErrorOccuredEvent?.Invoke(this, e), null);
        }

        /// <summary>
        /// The gRPC callback's form of VpnErrorOccured: its arguments are copied into the
        /// data-contract arguments the event carries.
        /// </summary>
        public void VpnErrorOccurred(VpnErrorOccurredArgsProxy e)
        {
            // LeakFixInProgress and Log are not constructor arguments, so they are set afterwards.
            // The call then goes through VpnErrorOccured so it shares the same null check and
            // posting.
            VpnErrorOccured(new VpnErrorOccuredArgsProxy(e.Error, e.Connection, e.State, e.VpnConnectionDuration,
                e.VPNProviderVersion, e.InnerError)
            {
                LeakFixInProgress = e.LeakFixInProgress,
                Log = e.Log
            });
        }

        /// <summary>
        /// Same body as OnVpnReconnectOnErrorOccurred; both raise VpnReconnectOnErrorOccurredEvent.
        /// </summary>
        public void VpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(state => VpnReconnectOnErrorOccurredEvent?.Invoke(this, e), null);
        }
    }
}
