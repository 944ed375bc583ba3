/*
 * Turns a chosen server description into an OpenVPN connection request, and turns the background
 * service's replies back into core models. Connect reads the settings, the DNS addresses and the
 * current user's VPN login, fills a VpnConnectionProxy and passes it to GrpcWithFallback with both
 * a gRPC call and a WCF call. GetConnectionStatus and the three event handlers work the other way.
 * They map the proxy's state through the base class and wrap its connection in a VpnServer built
 * by OpenVpnServer. Transfer failures are rethrown as core exceptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Infrastructure.Vpn.Service;
using LorbeRel.ServiceProxy.Vpn;

namespace LorbeRel.Infrastructure.Vpn
{
    public class OpenVpnService : VpnService
    {
        private readonly CurrentUser _currentUser;

        /// <summary>
        /// These three are also handed to every VpnServer that OpenVpnServer builds.
        /// </summary>
        private readonly IAppSettingsManager _settingsManager;
        private readonly IDnsHosts _dnsHosts;
        private readonly IApiServers _servers;

        public OpenVpnService(CurrentUser currentUser,
            IAppSettingsManager settingsManager,
            IDnsHosts dnsHosts,
            IMapper mapper,
            IApiServers servers,
            ICrashReporting crashReporting)
            : base(mapper, crashReporting)
        {
            _currentUser = currentUser;

            _settingsManager = settingsManager;
            _dnsHosts = dnsHosts;
            _servers = servers;
        }

        /// <summary>
        /// The requested protocol, or the stored setting when none is given, always goes through
        /// the base class's ChooseVpnProtocol for this server before it is mapped, so an explicit
        /// choice is not sent as is.
        /// </summary>
        public override async Task Connect(ServerDescription connectable, Guid connectionId, IWcfVpnService vpnService, IVpnConnectionManagerGrpc grpcVpnService, bool useGrpc, VpnProtocol? protocol = null)
        {
            try
            {
                var userSettings = _settingsManager.Get();

                // The DNS list is awaited before the proxy is built, and only its first four
                // entries are sent: six configured addresses yield four in DnsHosts.
                var dnsHosts = await _dnsHosts.Addresses();

                var describedConnectable = connectable;

                Log.Info("Connect called.");

                // ServerDomain, DomainName and ServerName all carry ServerConnectRelatedInfo.Name.
                // The user name and the password, turned into a plain string, are read from the
                // current user at the moment of the call.
                var connectionProxy = new VpnConnectionProxy
                {
                    DnsHosts = dnsHosts.Take(4).ToArray(),
                    ServerCategories = describedConnectable.MetaData.Categories.Select(x => x.GetTranslatedDescription()).ToArray(),
                    ServerCountry = describedConnectable.MetaData.CountryName,
                    ServerCountryCode = describedConnectable.MetaData.CountryCode,
                    ServerCountryId = describedConnectable.MetaData.CountryId,
                    ServerCityName = describedConnectable.MetaData.CityName,
                    ServerCityId = describedConnectable.MetaData.CityId,
                    ServerDomain = describedConnectable.ServerConnectRelatedInfo.Name,
                    ServerIp = describedConnectable.ServerConnectRelatedInfo.Ip,
                    ServerLoad = describedConnectable.MetaData.Load,
                    ServerVersion = describedConnectable.MetaData.Version,
                    ServerVpnProtocols = describedConnectable.MetaData.VpnProtocols.Select(e => e.ToString()).ToArray(),
                    ServerLatitude = (double)describedConnectable.MetaData.Coordinates.Latitude,
                    ServerLongitude = (double)describedConnectable.MetaData.Coordinates.Longitude,
                    DomainName = describedConnectable.ServerConnectRelatedInfo.Name,
                    ServerId = describedConnectable.ServerConnectRelatedInfo.Id,
                    ServerName = describedConnectable.ServerConnectRelatedInfo.Name,
                    UserName = _currentUser.User().VpnCredentials.Username,
                    Password = _currentUser.User().VpnCredentials.Password.ToUnsecureString(),
                    VpnProtocol = MapVpnProtocol(ChooseVpnProtocol(connectable, protocol ?? userSettings.VpnProtocol)),
                    ConnectionId = connectionId
                };

                // Both delegates go to GrpcWithFallback together with useGrpc, and the WCF call
                // receives useGrpc as well.
                await GrpcWithFallback.ExecuteAsync(
                    () => grpcVpnService.Connect(connectionProxy),
                    async () => await vpnService.Connect(connectionProxy, useGrpc), useGrpc);
            }
            catch (Exception e) when (IsTransferException(e))
            {
                // Only exceptions the base class treats as transfer errors are wrapped as core
                // exceptions; any other exception leaves Connect unchanged.
                throw WrapCoreException(e);
            }
        }

        public override async Task<Core.Models.Vpn.VpnConnectionStatus> GetConnectionStatus(IWcfVpnService vpnService, IVpnConnectionService connectionService, IVpnConnectionManagerGrpc grpcVpnService, bool useGrpc)
        {
            try
            {
                var args = await GrpcWithFallback.ExecuteAsync(
                    () => grpcVpnService?.GetCurrentConnection(),
                    () => vpnService.GetCurrentConnection(useGrpc), useGrpc);

                // When the service reports no connection, an empty VpnConnection is used, so the
                // status still gets a server description and that empty connection's ConnectionId.
                var connectionArgs = new Service.VpnConnectionStatus(args.Connection == null ? new VpnConnection() : new VpnConnection(args.Connection), State(args.State), args.VpnConnectionDuration);

                // The state is the base class's State mapping of the proxy's state, and the server
                // is the description of a VpnServer built around the connection.
                return new Core.Models.Vpn.VpnConnectionStatus(connectionArgs.State, OpenVpnServer(connectionArgs.Connection, connectionService).Describe(), connectionArgs.Connection.ConnectionId);
            }
            catch (Exception e) when (IsTransferException(e))
            {
                throw WrapCoreException(e);
            }
        }

        public override Core.Models.Vpn.VpnConnectionStatusChangedEventArgs OnVpnStateChanged(VpnStateChangedArgsProxy e, IVpnConnectionService connectionService)
        {
            // Logs the new state and server domain, then builds the core event with a null
            // provider version.
            Log.Info($"OpenVpnService state change. State: {e.State}. Server: {e.Connection.ServerDomain}");
            return new Core.Models.Vpn.VpnConnectionStatusChangedEventArgs(OpenVpnServer(new VpnConnection(e.Connection), connectionService), State(e.State), e.VpnConnectionDuration, e.Connection.ConnectionId, null);
        }

        public override Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs OnRaiseVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e, IVpnConnectionService connectionService)
        {
            // Only the error text and the error type mapped by AutoMapper are carried over; the
            // connection service is not used.
            return new Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs(e.ErrorText, Mapper.Map<Liberation.Vpn.VPN.VpnReconnectErrorType>(e.VpnReconnectErrorType));
        }

        public override Core.Models.Vpn.VpnManagerErrorOccuredEventArgs OnVpnErrorOccured(VpnErrorOccuredArgsProxy e, IVpnConnectionService connectionService)
        {
            // Labels the error OpenVpn with a null version and an empty inner error, then copies
            // the service's log and leak-fix flag onto the event.
            Log.Warn("VPN error: " + e.Error.ErrorMessage);
            return new Core.Models.Vpn.VpnManagerErrorOccuredEventArgs(Mapper.Map<Core.Models.Vpn.VpnErrorType>(e.Error.ErrorType), e.Error.ErrorMessage, "OpenVpn",
                OpenVpnServer(new VpnConnection(e.Connection), connectionService), State(e.State), e.VpnConnectionDuration, e.Connection.ConnectionId, null, "")
            {
                Log = e.Log,
                LeakFixInProgress = e.LeakFixInProgress
            };
        }

        /// <summary>
        /// Each call creates a new VpnServer, so status queries and events never share a server
        /// object.
        /// </summary>
        private IServer OpenVpnServer(VpnConnection connection, IVpnConnectionService connectionService)
        {
            return new VpnServer(connection, connectionService, _settingsManager, _dnsHosts, _servers);
        }
    }
}
