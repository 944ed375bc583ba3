/*
 * Client-side link to the VPN connection manager: it sends Connect, Disconnect and status queries
 * either over a gRPC IPC channel with retries or through the channel the base class invokes, and
 * re-raises the service's callbacks as .NET events. Each command first publishes IncreaseCallCount
 * through MediatR. When gRPC is chosen but its pipe is absent, the command publishes
 * GrpcPipeNotFound and stops without trying the other transport. Callbacks are posted to a
 * SynchronizationContext, so AttachSynchronizationContext must be called before the first callback
 * arrives, or each callback throws InvalidOperationException.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Liberation.ServiceModel.Client;
using MediatR;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Mediatr;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Infrastructure.Windows.Common;
using LorbeRel.ServiceProxy.Vpn;
using LorbeRel.Shared;
using LorbeRel.Shared.Net48.Ipc;

namespace LorbeRel.Infrastructure.Windows.Vpn.WCFService
{
    // WCF delivers callbacks one at a time and does not marshal them itself, because
    // UseSynchronizationContext is false; the Post calls below do that marshaling onto the
    // attached context.
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false)]
#pragma warning disable CA1001, RCS1110
    public class VpnServiceRemote
        : CustomManagerClientBase<IVpnConnectionManagerProxy>,
            IVpnServiceRemote,
            IGrpcService<IVpnServiceCallbackGrpc>,
            IGrpcServiceBuilder,
            IVpnServiceCallbackGrpc,
            IVpnEventsCallback
#pragma warning restore CA1001
    {
        /// <summary>
        /// A single shared instance, returned whenever no real connection is known: a default
        /// connection, the Disconnected state and a zero duration. Every caller receives this same
        /// object.
        /// </summary>
        public static readonly 
            VpnConnectionStatusProxy EmptyConnectionStatus 
            = new VpnConnectionStatusProxy(new VpnConnectionProxy(), VpnStateProxy.Disconnected, TimeSpan.Zero);

        private readonly IVpnConnectionManagerGrpc _connectionManager;
        private readonly IGrpcCaller _grpcCaller;
        /// <summary>
        /// Endpoint name handed to the base constructor together with the channel factory.
        /// </summary>
        private const string Endpoint = "lorberel-service/ConnectionManager";
        /// <summary>
        /// Null until AttachSynchronizationContext runs; every callback method checks it and throws
        /// while it is unset.
        /// </summary>
        private SynchronizationContext _synchronizationContext;
        private readonly IMediator _mediator;

        public VpnServiceRemote(
            InprocChannelFactory channelFactory,
            IServiceController serviceController,
            IVpnConnectionManagerGrpc connectionManager,
            IGrpcCaller grpcCaller,
            IMediator mediator)
            : base(channelFactory, Endpoint, serviceController)
        {
            _connectionManager = connectionManager;
            _grpcCaller = grpcCaller;
            _mediator = mediator;
        }

        public event EventHandler<VpnStateChangedArgsProxy> VpnStateChangedEvent;

        public event EventHandler<VpnErrorOccurredArgsProxy> VpnErrorOccurredEvent;

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgsProxy> VpnReconnectOnErrorOccurredEvent;

        /// <summary>
        /// Post queues the handler and returns at once, so the calling thread is not held while
        /// subscribers run. The event field is read only when the queued delegate runs, so handlers
        /// added in between still receive the event.
        /// </summary>
        public void OnStateChanged(VpnStateChangedArgsProxy e)
        {
            if (_synchronizationContext == null)
            {
                throw new InvalidOperationException(Resources.Properties.Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(
                state => VpnStateChangedEvent?.Invoke(this, e),
                null);
        }

        public void OnErrorOccurred(VpnErrorOccurredArgsProxy e)
        {
            if (_synchronizationContext == null)
            {
                throw new InvalidOperationException(Resources.Properties.Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(
                state => VpnErrorOccurredEvent?.Invoke(this, e),
                null);
        }

        /// <summary>
        /// The channel callback's form of OnErrorOccurred: its data-contract arguments are copied into
        /// the arguments the event carries.
        /// </summary>
        public void OnErrorOccured(VpnErrorOccuredArgsProxy e)
        {
            OnErrorOccurred(new VpnErrorOccurredArgsProxy(e.Error, e.Connection, e.State, e.VpnConnectionDuration,
                e.VPNProviderVersion, e.InnerError)
            {
                LeakFixInProgress = e.LeakFixInProgress,
                Log = e.Log
            });
        }

        public void OnVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e)
        {
            if (_synchronizationContext == null)
            {
                throw new InvalidOperationException(Resources.Properties.Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(
                state => VpnReconnectOnErrorOccurredEvent?.Invoke(this, e),
                null);
        }

        /// <summary>
        /// Must run before the service sends any callback. A later call replaces the context for
        /// callbacks posted afterwards, and passing null makes callbacks throw again.
        /// </summary>
        public void AttachSynchronizationContext(SynchronizationContext context)
        {
            _synchronizationContext = context;
        }

        public async Task Connect(VpnConnectionProxy serverConnection, bool useGrpc, int retryCount, CancellationToken ct = default)
        {
            // Counted before the transport is chosen, so calls that stop at a missing pipe are
            // counted too.
            await _mediator.Publish(new IncreaseCallCount());

            if (useGrpc)
            {
                // There is no fallback to the other transport: a missing pipe only publishes the
                // pipe name, and the call returns as if it had finished.
                if (!_connectionManager.IpcChannelExists())
                {
                    await _mediator.Publish(new GrpcPipeNotFound(_connectionManager.IpcChannelName()));
                    return;
                }

                // ExecuteRetries receives the caller's retryCount and a sleep duration of 2000 ms.
                await _grpcCaller.ExecuteRetries(
                    () => _connectionManager.Connect(serverConnection),
                    retryCount: retryCount,
                    sleepDurationMilliseconds: 2000);

                return;
            }
            
            // Non-gRPC path, run through the base class's Invoke on the connection-manager proxy.
            await Invoke(p => p.Connect(serverConnection).Wrap());
        }

        /// <summary>
        /// Follows the same steps as Connect, without a connection argument.
        /// </summary>
        public async Task Disconnect(bool useGrpc, int retryCount)
        {
            await _mediator.Publish(new IncreaseCallCount());
            
            if (useGrpc)
            {
                if (!_connectionManager.IpcChannelExists())
                {
                    await _mediator.Publish(new GrpcPipeNotFound(_connectionManager.IpcChannelName()));
                    return;
                }

                await _grpcCaller.ExecuteRetries(
                    () => _connectionManager.Disconnect(),
                    retryCount: retryCount,
                    sleepDurationMilliseconds: 2000);

                return;
            }
            
            await Invoke(p => p.Disconnect().Wrap());
        }

        public async Task<VpnConnectionStatusProxy> GetCurrentConnection(bool useGrpc, int retryCount)
        {
            await _mediator.Publish(new IncreaseCallCount());

            VpnConnectionStatusProxy connectionStatus;
            if (useGrpc)
            {
                if (!_connectionManager.IpcChannelExists())
                {
                    await _mediator.Publish(new GrpcPipeNotFound(_connectionManager.IpcChannelName()));
                    // When the pipe is missing, the shared empty, disconnected status is returned
                    // instead of null.
                    return EmptyConnectionStatus;
                }

                connectionStatus = await _grpcCaller.ExecuteRetries(
                    getStatus: async () => await _connectionManager.GetCurrentConnection(),
                    retryCount: retryCount,
                    sleepDurationMilliseconds: 2000);
            }
            else
            {
                connectionStatus = await Invoke(p => p.GetCurrentConnection());
            }

            // Results from both transports are normalized here, so callers never receive null or a
            // status whose Connection is null; they get the shared EmptyConnectionStatus instead.
            if (connectionStatus is null || connectionStatus.Connection is null)
            {
                connectionStatus = EmptyConnectionStatus;
            }
            
            return connectionStatus;
        }

        /// <summary>
        /// Same posting as OnStateChanged, reached under a second callback name; both raise
        /// VpnStateChangedEvent.
        /// </summary>
        public void OnVpnStateChanged(VpnStateChangedArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Resources.Properties.Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(
                state => VpnStateChangedEvent?.Invoke(this, e),
                null);
        }

        /// <summary>
        /// Same as OnErrorOccurred: raises VpnErrorOccurredEvent on the attached context.
        /// </summary>
        public void VpnErrorOccurred(VpnErrorOccurredArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Resources.Properties.Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(
                state => VpnErrorOccurredEvent?.Invoke(this, e),
                null);
        }

        /// <summary>
        /// Same as OnVpnReconnectOnErrorOccurred.
        /// </summary>
        public void VpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e)
        {
            if (_synchronizationContext is null)
            {
                throw new InvalidOperationException(Resources.Properties.Exceptions.SynchronizationContextIsNotSet);
            }

            _synchronizationContext.Post(
                state => VpnReconnectOnErrorOccurredEvent?.Invoke(this, e),
                null);
        }
    }
}
