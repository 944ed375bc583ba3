/*
 * Wraps the WCF VPN service for the rest of the app. It converts VpnConnection values and enums
 * into their proxy forms for Connect. On the way back it converts status results and raised events
 * into the app's own types. Credentials for a connect request always come from the current user.
 * State or protocol values with no mapping throw NotSupportedException.
 */
using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Infrastructure.Vpn.WCFService
{
    public class VpnService
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IWcfVpnService _vpnService;
        private readonly CurrentUser _currentUser;
        private readonly IMapper _mapper;

        public VpnService(IWcfVpnService vpnService, CurrentUser currentUser, IMapper mapper)
        {
            _vpnService = vpnService;
            _currentUser = currentUser;
            _mapper = mapper;

            // The service subscribes to the proxy events once, here. Every proxy event is then
            // re-raised with this wrapper as the sender.
            _vpnService.VpnStateChanged += OnVpnStateChanged;
            _vpnService.VpnErrorOccured += OnVpnErrorOccured;
        }

        public event EventHandler<VpnStateChangedArgs>? VpnStateChanged;
        public event EventHandler<VpnErrorOccuredEventArgs>? VpnErrorOccured;

        public virtual async Task Connect(VpnConnection connection)
        {
            _log.Info("Connect called.");

            var connectionProxy = ConnectionProxy(connection);
            await _vpnService.Connect(connectionProxy);
        }

        public async Task<VpnConnectionStatus> GetConnectionStatus()
        {
            var vpnConnectionProxy = await VpnConnectionStatusProxy();
            // The proxy may report no connection. In that case an empty VpnConnection is used so
            // that the VpnConnectionStatus constructor accepts it.
            return new VpnConnectionStatus(vpnConnectionProxy.Connection == null
                    ? new VpnConnection()
                    : new VpnConnection(vpnConnectionProxy.Connection),
                State(vpnConnectionProxy.State), vpnConnectionProxy.VpnConnectionDuration);
        }

        public virtual Task Disconnect()
        {
            _log.Info("Disconnect called");
            return _vpnService.Disconnect();
        }

        private void OnVpnStateChanged(object? sender, VpnStateChangedArgsProxy e)
        {
            _log.Info($"OpenVpnService state change. State: {e.State}. Server: {e.Connection.ServerDomain}");
            // Converts the proxy connection and state before raising the event. A state outside
            // Connected, Connecting or Disconnected throws here instead of raising.
            VpnStateChanged?.Invoke(this,
                new VpnStateChangedArgs(new VpnConnection(e.Connection), State(e.State), e.VpnConnectionDuration));
        }

        private void OnVpnErrorOccured(object? sender, VpnErrorOccuredArgsProxy e)
        {
            _log.Warn("VPN error: " + e.Error.ErrorMessage);
            // AutoMapper converts the proxy error type to VpnErrorType, and the remaining fields
            // are converted the same way as for state changes.
            VpnErrorOccured?.Invoke(this, new VpnErrorOccuredEventArgs(_mapper.Map<VpnErrorType>(e.Error.ErrorType),
                e.Error.ErrorMessage, new VpnConnection(e.Connection), State(e.State), e.VpnConnectionDuration));
        }

        private async Task<VpnConnectionStatusProxy> VpnConnectionStatusProxy()
        {
            return await _vpnService.GetCurrentConnection();
        }

        /// <summary>
        /// UserName and Password come from the current user's VPN credentials, not from the
        /// connection. CreatedAt, HubScore, the city and country ids, and VpnCredentials are not
        /// carried over.
        /// </summary>
        private VpnConnectionProxy ConnectionProxy(VpnConnection connection)
        {
            return new VpnConnectionProxy
            {
                DnsHosts = connection.DnsHosts,
                ServerCategories = connection.ServerCategories.Select(x => x.GetTranslatedDescription()).ToArray(),
                ServerCountry = connection.ServerCountry,
                ServerCountryCode = connection.ServerCountryCode,
                ServerDomain = connection.ServerDomain,
                ServerIp = connection.ServerIp,
                ServerLoad = connection.ServerLoad,
                ServerVersion = connection.ServerVersion,
                ServerVpnProtocols = connection.ServerVpnProtocols,
                ServerLatitude = connection.ServerLatitude,
                ServerLongitude = connection.ServerLongitude,
                DomainName = connection.DomainName,
                ServerId = connection.ServerId,
                ServerName = connection.ServerName,
                UserName = _currentUser.User().VpnCredentials.Username,
                Password = _currentUser.User().VpnCredentials.Password.ToUnsecureString(),
                VpnProtocol = VpnProtocol(connection.VpnProtocol),
                ConnectionId = connection.ConnectionId
            };
        }

        /// <summary>
        /// Only four protocols have proxy equivalents. CalrorioUdp, which MapProtocol in
        /// VpnConnection can produce, is not among them, so it throws NotSupportedException here.
        /// </summary>
        private static VpnProtocolProxy VpnProtocol(VpnProtocol protocol)
        {
            return protocol switch
            {
                global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnUdp => VpnProtocolProxy.Udp,
                global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnTcp => VpnProtocolProxy.Tcp,
                global::LorbeRel.Core.Models.Vpn.VpnProtocol.Ikev2 => VpnProtocolProxy.Ikev2,
                global::LorbeRel.Core.Models.Vpn.VpnProtocol.Valsalia => VpnProtocolProxy.Valsalia,
                _ => throw new NotSupportedException()
            };
        }

        /// <summary>
        /// Maps the three known proxy states. Any other value throws, whether during a status query
        /// or inside an event handler.
        /// </summary>
        private static VpnState State(VpnStateProxy vpnState)
        {
            return vpnState switch
            {
                VpnStateProxy.Connected => VpnState.Connected,
                VpnStateProxy.Connecting => VpnState.Connecting,
                VpnStateProxy.Disconnected => VpnState.Disconnected,
                _ => throw new NotSupportedException()
            };
        }
    }
}
