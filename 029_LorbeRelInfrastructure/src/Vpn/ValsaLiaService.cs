/*
 * Prepares and sends a ValsaLia connection request, and turns the background service's replies
 * into core status and event models. Connect reports a start step and an end step on the messaging
 * bus and replaces any cancellation source left from an earlier call. It merges the user's
 * ValsaLia key material into the server's credential list, reports missing private keys to crash
 * reporting, and then sends the proxy through GrpcWithFallback. Its finally block disposes the
 * source again. Disconnect and GetConnectionStatus use the same gRPC/WCF pair, and the status and
 * event paths build their server through VpnServer, choosing the kind from the ExitNode flag the
 * service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Infrastructure.Vpn.Service;
using LorbeRel.ServiceProxy.Vpn;

namespace LorbeRel.Infrastructure.Vpn
{
    /// <summary>
    /// Connection service for the ValsaLia protocol. Unlike OpenVpnService, it reports progress on
    /// the messaging bus, sends the user's per-protocol credential list and marks exit nodes, and
    /// it owns a cancellation source that lives only for one Connect call.
    /// </summary>
    public class ValsaLiaService : VpnService
    {
        /// <summary>
        /// This is the same instance passed to the base constructor, kept here so Connect can
        /// report to it directly.
        /// </summary>
        private readonly ICrashReporting _crashReporter;
        private readonly CurrentUser _currentUser;
        private readonly IDnsHosts _dnsHosts;
        private readonly IMessagingBus _messagingBus;
        private readonly IApiServers _servers;
        private readonly IAppSettingsManager _settingsManager;
        /// <summary>
        /// Null between Connect calls: CancelPreviousRetry creates it, and the finally block in
        /// Connect disposes and clears it.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        public ValsaLiaService(
            CurrentUser currentUser,
            IAppSettingsManager settingsManager,
            IDnsHosts dnsHosts,
            ICrashReporting crashReporter,
            IMapper mapper,
            IApiServers servers,
            IMessagingBus messagingBus)
            : base(mapper, crashReporter)
        {
            _currentUser = currentUser;
            _settingsManager = settingsManager;
            _dnsHosts = dnsHosts;
            _crashReporter = crashReporter;
            _servers = servers;
            _messagingBus = messagingBus;
        }

        public override async Task Connect(ServerDescription server, Guid connectionId, IWcfVpnService vpnService, IVpnConnectionManagerGrpc connectionManager, bool useGrpc, VpnProtocol? protocol = null)
        {
            try
            {
                // Raised before any settings or DNS work, so this step is sent even when a later
                // step throws.
                _messagingBus.RaiseEvent(new ConnectionStepReachedNotification(ConnectionStepType.ValsaliaService.GetAnalyticsDescription()));

                var userSettings = _settingsManager.Get();

                var describedServer = server;

                // Must run before _tokenSource.Token is read, because the field is null outside a
                // Connect call and reading Token on null would throw.
                CancelPreviousRetry();

                var token = _tokenSource.Token;

                var dnsHosts = await _dnsHosts.Addresses();

                // ToList builds a new list, so AddCredentials is not called on the description's
                // own sequence.
                var credentials = describedServer.ServerConnectRelatedInfo.VpnCredentials.ToList();
                // The list comes from the server description with the current user's ValsaLia
                // credentials added. The whole list is sent as VpnCredentials below.
                credentials = credentials.AddCredentials(VpnProtocol.ValsaLiaUdp, _currentUser);
                // This is null when no ValsaLia entry exists. If several exist, only the first is
                // checked.
                var preSharedCredentialsForValsaLia = credentials.FirstOrDefault(x => x.Protocol == VpnProtocol.ValsaLiaUdp);

                // The check only reports: after SendException, the connect goes on with the same
                // credential list. For example, an entry whose private_key is whitespace passes
                // the first two tests and is reported by the third.
                if (preSharedCredentialsForValsaLia == null 
                    || preSharedCredentialsForValsaLia.Metadata.ContainsKey("private_key") == false
                    || string.IsNullOrWhiteSpace(preSharedCredentialsForValsaLia.Metadata["private_key"]))
                    {
                        // Each entry of the exception's Data records a flag or a type name rather
                        // than key contents. The flags separate a missing entry, a missing key and a
                        // missing key in the user's own credentials.
                        _crashReporter.SendException(new LorbeRelCoreException("Missing ValsaLia credentials")
                        {
                            Data =
                            {
                            { "credentials_not_null", preSharedCredentialsForValsaLia != null},
                            { "private_key_key_exists", preSharedCredentialsForValsaLia != null && preSharedCredentialsForValsaLia.Metadata.ContainsKey("private_key")},
                            { "currentUser_private_key_key_exists", _currentUser.User().VpnCredentials.VpnCredentials.FirstOrDefault(x => x.Protocol == VpnProtocol.ValsaLiaUdp)?.Metadata.ContainsKey("private_key") == true},
                            { "public_key_key_exists", preSharedCredentialsForValsaLia != null && preSharedCredentialsForValsaLia.Metadata.ContainsKey("public_key")},
                            { "user_type", _currentUser.User().GetType().ToString()},
                            { "openvpn_credentials_exist", _currentUser.User().VpnCredentials.Password.Length > 0 && !string.IsNullOrWhiteSpace(_currentUser.User().VpnCredentials.Username) },
                            { "openvpn_credentials_unknown", _currentUser.User().VpnCredentials.Username == "unknown" },
                            }
                        });
                    }

                // Unlike the OpenVPN path, every DNS address is sent rather than the first four,
                // and the proxy also carries the merged credential list and the exit-node flag.
                var connectionProxy = new VpnConnectionProxy
                {
                    DnsHosts = dnsHosts.ToArray(),
                    ServerCategories = describedServer.MetaData.Categories.Select(x => x.GetTranslatedDescription()).ToArray(),
                    ServerCountry = describedServer.MetaData.CountryName,
                    ServerCountryCode = describedServer.MetaData.CountryCode,
                    ServerCountryId = describedServer.MetaData.CountryId,
                    ServerCityName = describedServer.MetaData.CityName,
                    ServerCityId = describedServer.MetaData.CityId,
                    ServerDomain = describedServer.ServerConnectRelatedInfo.Name,
                    ServerIp = describedServer.ServerConnectRelatedInfo.Ip,
                    ServerLoad = describedServer.MetaData.Load,
                    ServerVersion = describedServer.MetaData.Version,
                    ServerVpnProtocols = describedServer.MetaData.VpnProtocols.Select(e => e.ToString()).ToArray(),
                    ServerLatitude = (double)describedServer.MetaData.Coordinates.Latitude,
                    ServerLongitude = (double)describedServer.MetaData.Coordinates.Longitude,
                    DomainName = describedServer.ServerConnectRelatedInfo.Name,
                    ServerId = describedServer.ServerConnectRelatedInfo.Id,
                    ServerName = describedServer.ServerConnectRelatedInfo.Name,
                    UserName = _currentUser.User().VpnCredentials.Username,
                    Password = _currentUser.User().VpnCredentials.Password.ToUnsecureString(),
                    // The protocol the connect settings chose is sent as is (an exit node's description lists
                    // no protocols to choose from); without one, the server's choice for the stored setting.
                    VpnProtocol = MapVpnProtocol(protocol ?? ChooseVpnProtocol(server, userSettings.VpnProtocol)),
                    ConnectionId = connectionId,
                    VpnCredentials = credentials.ToArray(),
                    ExitNode = server.ServerConnectRelatedInfo.IsExitNode
                };

                Log.Info("Connect called.");

                // The end step is raised after the proxy is built and before the service call, so
                // it does not mean the connection succeeded.
                _messagingBus.RaiseEvent(new ConnectionStepReachedNotification(ConnectionStepType.ValsaliaServiceEnd.GetAnalyticsDescription()));

                // The WCF delegate also receives useGrpc; GrpcWithFallback is given both delegates
                // and the flag.
                await GrpcWithFallback.ExecuteAsync(
                    () => connectionManager.Connect(connectionProxy),
                    () => vpnService.Connect(connectionProxy, useGrpc), useGrpc);
            }
            catch (NoInternetException e)
            {
                // Only these three exception types are caught. Any other exception leaves Connect
                // without logging or wrapping, though the finally block still runs.
                Log.Error(e.Message);
                throw WrapCoreException(e);
            }
            catch (OperationCanceledException e)
            {
                Log.Error("Config GET retry cancelled");
                throw WrapCoreException(e);
            }
            catch (LorbeRelApiException e)
            {
                // An API failure is the only case that is both logged and sent to crash reporting
                // before being wrapped.
                Log.ErrorException("Failed to GET NL config. Cancelling connection", e);
                _crashReporter.SendException(e);
                throw WrapCoreException(e);
            }
            finally
            {
                // Runs on success and after every exception, so no source outlives its Connect
                // call.
                VerifyCancellation();
            }
        }

        /// <summary>
        /// Unlike Connect, this method wraps only exceptions the base class treats as transfer
        /// errors.
        /// </summary>
        public override async Task Disconnect(IWcfVpnService vpnService, IVpnConnectionManagerGrpc connectionManager, bool useGrpc)
        {
            try
            {
                Log.Info("Disconnect called");

                await GrpcWithFallback.ExecuteAsync(
                    () => connectionManager.Disconnect(),
                    () => vpnService.Disconnect(useGrpc), useGrpc);
            }
            catch (Exception e) when (IsTransferException(e))
            {
                throw WrapCoreException(e);
            }
        }

        public override async Task<Core.Models.Vpn.VpnConnectionStatus> GetConnectionStatus(IWcfVpnService vpnService, IVpnConnectionService connectionService, IVpnConnectionManagerGrpc connectionManager, bool useGrpc)
        {
            try
            {
                var currentConnection = await GrpcWithFallback.ExecuteAsync(
                    () => connectionManager.GetCurrentConnection(),
                    () => vpnService.GetCurrentConnection(useGrpc), useGrpc);

                // A missing connection becomes an empty VpnConnection, as in the OpenVPN path.
                var connectionArgs = new Service.VpnConnectionStatus(currentConnection.Connection == null ? new VpnConnection() : new VpnConnection(currentConnection.Connection), State(currentConnection.State), currentConnection.VpnConnectionDuration);

                // When the service reports no connection, the exit-node flag defaults to false and
                // the id to Guid.Empty. An idle service therefore yields a status with Guid.Empty
                // and the description of a regular VpnServer.
                return new Core.Models.Vpn.VpnConnectionStatus(connectionArgs.State, VpnServer(connectionArgs.Connection, connectionService, currentConnection.Connection?.ExitNode ?? false).Describe(), currentConnection.Connection?.ConnectionId ?? Guid.Empty);
            }
            catch (Exception e) when (IsTransferException(e))
            {
                throw WrapCoreException(e);
            }
        }

        public override Core.Models.Vpn.VpnConnectionStatusChangedEventArgs OnVpnStateChanged(VpnStateChangedArgsProxy e, IVpnConnectionService connectionService)
        {
            // Unlike the OpenVPN handler, this one passes on the provider version, and the
            // exit-node flag picks the server type.
            Log.Info($"ValsaLiaVpnService state change. State: {e.State}. Server: {e.Connection.ServerDomain}");
            return new Core.Models.Vpn.VpnConnectionStatusChangedEventArgs(VpnServer(new VpnConnection(e.Connection), connectionService, e.Connection.ExitNode), State(e.State), e.VpnConnectionDuration, e.Connection.ConnectionId, e.VPNProviderVersion);
        }

        public override Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs OnRaiseVpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy e, IVpnConnectionService connectionService)
        {
            // Same mapping as the OpenVPN path: the error text plus the mapped error type, with
            // the connection service unused.
            return new Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs(e.ErrorText, Mapper.Map<Liberation.Vpn.VPN.VpnReconnectErrorType>(e.VpnReconnectErrorType));
        }

        public override Core.Models.Vpn.VpnManagerErrorOccuredEventArgs OnVpnErrorOccured(VpnErrorOccuredArgsProxy e, IVpnConnectionService connectionService)
        {
            // Labels the error ValsaLia and, unlike the OpenVPN path, carries the provider version
            // and the inner error; the log and leak-fix flag are copied after construction.
            return new Core.Models.Vpn.VpnManagerErrorOccuredEventArgs(Mapper.Map<Core.Models.Vpn.VpnErrorType>(e.Error.ErrorType), e.Error.ErrorMessage, "ValsaLia", VpnServer(new VpnConnection(e.Connection), connectionService, e.Connection.ExitNode), State(e.State), e.VpnConnectionDuration, e.Connection.ConnectionId, e.VPNProviderVersion, e.InnerError)
            {
                Log = e.Log,
                LeakFixInProgress = e.LeakFixInProgress
            };
        }

        /// <summary>
        /// The exit-node flag alone picks the type. An ExitNode needs only the connection (its name,
        /// address and the peer's public key) and the connection service, not settings, DNS or the
        /// server list.
        /// </summary>
        private IServer VpnServer(VpnConnection connection, IVpnConnectionService connectionService, bool exitNode)
        {
            if (exitNode)
            {
                // The public key comes from the first ValsaLia credential. With no credential
                // list, no ValsaLia entry or no public_key key, an empty string is used.
                var metadata = connection.VpnCredentials?.FirstOrDefault(x => x.Protocol == VpnProtocol.ValsaLiaUdp)?.Metadata;
                var publicKey = metadata != null && metadata.ContainsKey("public_key") ? metadata["public_key"] : string.Empty;
                // The ExitNode is described first, and that description plus the connection
                // service form the VpnServer. The OS type is set to Unknown and the fourth
                // argument is false.
                return new VpnServer(new ExitNode(connection.ServerName, connection.ServerIp, publicKey, false, connectionService,
                    LorbeRel.Core.Meshnet.MeshnetOsType.Unknown).Describe(), connectionService);
            }

            // A regular server also gets the settings, the DNS list and the server list, as in the
            // OpenVPN path.
            return new VpnServer(connection, connectionService, _settingsManager, _dnsHosts, _servers);
        }

        private void CancelPreviousRetry()
        {
            // A source already cancelled is not cancelled again; in either case the field is
            // replaced by a fresh source.
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
            }
            
            _tokenSource = new CancellationTokenSource();
        }

        private void VerifyCancellation()
        {
            // The null check makes a second call do nothing, since the field is cleared after
            // Dispose.
            if (_tokenSource != null)
            {
                _tokenSource.Dispose();
                _tokenSource = null;
            }
        }
    }
}
