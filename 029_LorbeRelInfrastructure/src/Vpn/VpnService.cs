/*
 * Serves as the base for per-technology VPN services: subclasses supply connect, status and
 * conversion of service events into event args, and the base supplies disconnect, reconnect and
 * shared helpers. Callers pass the WCF service, the gRPC manager and the useGrpc flag on each
 * call, so an instance keeps only its mapper, crash reporting and log. Reconnect is built from the
 * subclass's status and connect, and channel failures can be wrapped in LorbeRelCoreException with
 * the original as inner exception.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.Errors;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.ServiceProxy.Vpn;
using LorbeRel.Resources.Properties;
using System.Linq;
using VpnReconnectOnErrorOccurredEventArgs = Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs;

namespace LorbeRel.Infrastructure.Vpn
{
    public abstract class VpnService
    {
        /// <summary>
        /// Shared with subclasses, which use it for their own mappings.
        /// </summary>
        protected readonly IMapper Mapper;
        private readonly ICrashReporting _crashReporting;
        protected readonly ILog Log = LogProvider.GetCurrentClassLogger();

        protected VpnService(IMapper mapper, ICrashReporting crashReporting)
        {
            Mapper = mapper;
            _crashReporting = crashReporting;
        }

        /// <summary>
        /// protocol is the one the connect settings chose; without it the stored app setting is used.
        /// </summary>
        public abstract Task Connect(ServerDescription server, Guid connectionId, IWcfVpnService vpnService, IVpnConnectionManagerGrpc connectionManager, bool useGrpc, VpnProtocol? protocol = null);

        public virtual async Task Disconnect(IWcfVpnService vpnService, IVpnConnectionManagerGrpc connectionManager, bool useGrpc)
        {
            try
            {
                Log.Info("Disconnect called");

                // useGrpc selects the gRPC disconnect or the WCF one, and the WCF call receives
                // the flag as well.
                await GrpcWithFallback.ExecuteAsync(
                    grpcFunc: () => connectionManager.Disconnect(),
                    legacyFunc: () => vpnService.Disconnect(useGrpc),
                    useGrpc: useGrpc
                );
            }
            catch (Exception exception) when (IsTransferException(exception))
            {
                // Channel failures reach callers as LorbeRelCoreException with the original as
                // inner exception. Other exceptions propagate unchanged.
                throw WrapCoreException(exception);
            }
        }

        public abstract Task<VpnConnectionStatus> GetConnectionStatus(IWcfVpnService vpnService, IVpnConnectionService connectionService, IVpnConnectionManagerGrpc connectionManager,
            bool useGrpc);

        public virtual async Task Reconnect(IWcfVpnService vpnService, IVpnConnectionService connectionService, bool useGrpc, IVpnConnectionManagerGrpc connectionManager, Guid connectionId)
        {
            // Runs the subclass's status query first; its description supplies the server to
            // reconnect to.
            var connectionStatus = await GetConnectionStatus(vpnService, connectionService, connectionManager, useGrpc);

            if (connectionStatus.IsUnderConnection())
            {
                // The protocol is omitted, so the subclass falls back to the stored app setting
                // instead of the protocol of the last connect.
                await Connect(connectionStatus.Description, connectionId, vpnService, connectionManager, useGrpc);
            }
        }

        public abstract VpnManagerErrorOccuredEventArgs OnVpnErrorOccured(VpnErrorOccuredArgsProxy e, IVpnConnectionService connectionService);

        public abstract VpnConnectionStatusChangedEventArgs OnVpnStateChanged(VpnStateChangedArgsProxy e, IVpnConnectionService connectionService);

        public abstract VpnReconnectOnErrorOccurredEventArgs OnRaiseVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e, IVpnConnectionService connectionService);

        /// <summary>
        /// Covers five protocols; any other value, including ones added to the enum later, throws
        /// NotSupportedException.
        /// </summary>
        protected static VpnProtocolProxy MapVpnProtocol(VpnProtocol protocol)
        {
            switch (protocol)
            {
                case VpnProtocol.Udp:
                    return VpnProtocolProxy.Udp;
                case VpnProtocol.Tcp:
                    return VpnProtocolProxy.Tcp;
                case VpnProtocol.XorUdp:
                    return VpnProtocolProxy.XorUdp;
                case VpnProtocol.XorTcp:
                    return VpnProtocolProxy.XorTcp;
                case VpnProtocol.ValsaLiaUdp:
                    return VpnProtocolProxy.ValsaLiaUdp;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Maps the four proxy states one to one; any other value throws NotSupportedException.
        /// </summary>
        protected static VpnState State(VpnStateProxy vpnState)
        {
            switch (vpnState)
            {
                case VpnStateProxy.Disconnected:
                    return VpnState.Disconnected;
                case VpnStateProxy.Connected:
                    return VpnState.Connected;
                case VpnStateProxy.Connecting:
                    return VpnState.Connecting;
                case VpnStateProxy.Disconnecting:
                    return VpnState.Disconnecting;
                default:
                    throw new NotSupportedException();
            }
        }

        protected static bool IsTransferException(Exception ex)
        {
            // Treats WCF channel errors, timeouts and whatever the API extension classifies as
            // communication failure as transfer failures.
            return ex is CommunicationException || ex is TimeoutException || ex.IsApiCommunicationException();
        }

        protected VpnProtocol ChooseVpnProtocol(ServerDescription serverDescription, VpnProtocol preferred)
        {
            // With preferred Tcp and a server listing Udp then XorUdp, Udp is chosen; an empty
            // protocol list makes First throw InvalidOperationException.
            return
                serverDescription.MetaData.IsOfProtocol(preferred)
                    ? preferred
                    : serverDescription.MetaData.VpnProtocols.First();
        }

        protected LorbeRelCoreException WrapCoreException(Exception innerException)
        {
            // Throws the wrapped exception itself rather than returning it; the return type only
            // lets callers write throw WrapCoreException(...).
            throw new LorbeRelCoreException(Exceptions.CommunicationWithTheLorbeRelProcessFailed, innerException);
        }
    }
}
