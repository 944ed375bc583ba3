/*
 * Wraps another VPN connection service and raises its own status and error events, emitting
 * Connecting and Disconnected itself before it calls the wrapped service. Each connect takes the
 * session id as the active connection id. Status events from the wrapped service that carry a
 * different non-empty id are dropped, and each accepted one refreshes the cached status that
 * Status() returns. While the health checker reports the service not ready, a connect is parked
 * and replayed on a change to Started. Errors are forwarded and can lead to a disconnect, a
 * reconnect or re-authentication.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources.Properties;
using VpnReconnectOnErrorOccurredEventArgs = Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs;

namespace LorbeRel.Application.Core.Services.Vpn
{
    public class RapidStatedVpnConnectionService : IVpnConnectionService
    {
        private readonly Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IVpnConnectionService _decorated;
        /// <summary>
        /// The id that accepted status events must carry; Guid.Empty turns the filter off. It is
        /// replaced on every connect, on Exit, on a key rotation retry and when a parked connect is
        /// replayed.
        /// </summary>
        private Guid _lastActiveConnectionId = Guid.Empty;
        /// <summary>
        /// The last accepted status, or the last one fetched from the wrapped service. It stays
        /// null until one of these happens, and null is what makes GetStatus query the wrapped
        /// service.
        /// </summary>
        private VpnConnectionStatus _connectionStatus;
        private readonly IServiceHealthChecker _serviceHealthChecker;
        private readonly ISessionManagerClient _localSessionManager;
        private readonly UserDataSynchronizer _userDataSynchronizer;
        private readonly IMessagingBus _messagingBus;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IAutoConnectResolver _autoConnectResolver;
        /// <summary>
        /// Server of a connect that was parked because the service was not ready. Non-null means a
        /// connect is pending and _lastConnectAction holds its call; it is cleared after the
        /// replay.
        /// </summary>
        private ServerDescription _lastServer;
        private Func<Guid, Task> _lastConnectAction;
        /// <summary>
        /// Server of the most recent connect attempt, reused when a key rotation failure calls for
        /// a reconnect.
        /// </summary>
        private ServerDescription _lastAttemptServer;
        /// <summary>
        /// Last status reported by the health checker, so that only a change into Started replays a
        /// parked connect.
        /// </summary>
        private ServiceStatus _lastServiceStatus;
        private readonly ICrashReporting _crashReporting;
        private readonly ILoggerQueue _loggerQueue;

        public RapidStatedVpnConnectionService(
            IVpnConnectionService decorated,
            IServiceHealthChecker serviceHealthChecker,
            ISessionManagerClient localSessionManager,
            UserDataSynchronizer userDataSynchronizer,
            IMessagingBus messagingBus,
            IAppSettingsManager settingsManager,
            ICrashReporting crashReporting,
            IAutoConnectResolver autoConnectResolver,
            ILoggerQueue loggerQueue)
        {
            _decorated = decorated;
            _decorated.StatusChanged += DecoratedOnStatusChanged;
            _decorated.ErrorOccurred += DecoratedOnErrorOccurred;
            // The async lambda turns the awaited handler into a fire-and-forget call, so
            // exceptions from the reconnect logic are logged here, not seen by the wrapped service.
            _decorated.VpnReconnectOnErrorOccurred += async (s, e) =>
            {
                try
                {
                    await DecoratedOnVpnReconnectOnErrorOccurred(s, e);
                }
                catch (Exception ex)
                {
                    _log.Error("Reconnect on error failed. ", ex);
                }
            };
           _serviceHealthChecker = serviceHealthChecker;
           _localSessionManager = localSessionManager;
           _userDataSynchronizer = userDataSynchronizer;
            _messagingBus = messagingBus;
            _settingsManager = settingsManager;
            _crashReporting = crashReporting;
            _loggerQueue = loggerQueue;
            _autoConnectResolver = autoConnectResolver;
            _serviceHealthChecker.ServiceStatusChanged += OnServiceStatusChanged;
        }

        public event EventHandler<VpnConnectionStatusChangedEventArgs> StatusChanged;

        public event EventHandler<VpnManagerErrorOccurredEventArgs> ErrorOccurred;

        /// <summary>
        /// Subscriptions go straight to the wrapped service, so outside handlers get its reconnect
        /// events directly, next to the handler attached in the constructor.
        /// </summary>
        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred
        {
            add => _decorated.VpnReconnectOnErrorOccurred += value;
            remove => _decorated.VpnReconnectOnErrorOccurred -= value;
        }
        /// <summary>
        /// The connectionId argument is not used: the wrapped service receives the session id that
        /// the private Connect fetches.
        /// </summary>
        public async Task Connect(ServerDescription server, Guid connectionId)
        {
            _loggerQueue.Enqueue("Executing connect using GRPC RapidStatedVpnConnectionService old");
            //old method should not be used anymore
            await Connect(lastActiveConnectionId =>  _decorated.Connect(server, lastActiveConnectionId), server);
        }

        public async Task Connect(VpnConnectionSettings vpnConnectionSettings, Guid connectionId)
        {
            _loggerQueue.Enqueue("Executing connect using GRPC RapidStatedVpnConnectionService");
            // As in the other overload, connectionId is ignored and the private Connect supplies
            // the id.
            await Connect(lastActiveConnectionId =>  _decorated.Connect(vpnConnectionSettings, lastActiveConnectionId), vpnConnectionSettings.ServerDescription);
        }

        /// <summary>
        /// Shared connect path. The Connecting event goes through DecoratedOnStatusChanged after
        /// _lastActiveConnectionId has been set to the session id, so its id matches and it is
        /// raised. Example: session id S gives event id S, which passes the filter. The event also
        /// refreshes the cached status.
        /// </summary>
        private async Task Connect(Func<Guid, Task> connectAction, ServerDescription server)
        {
            _messagingBus.RaiseEvent(new ConnectionStepReachedNotification(ConnectionStepType.Started.GetAnalyticsDescription()));
            // Awaited before the Connecting event so that this synthetic event and later events
            // from the wrapped service share one id.
            _lastActiveConnectionId = await _localSessionManager.GetSession();
            _lastAttemptServer = server;
            DecoratedOnStatusChanged(this, new VpnConnectionStatusChangedEventArgs(
                new ConnectionDescription(server, _settingsManager.Get().VpnProtocol), VpnState.Connecting,
                TimeSpan.Zero, _lastActiveConnectionId));

            // If the service is not ready, the server and its connect call are parked and
            // OnServiceStatusChanged starts the connection once the service reports Started.
            if (_serviceHealthChecker.IsServiceReady)
            {
                await connectAction.Invoke(_lastActiveConnectionId);
            }
            else
            {
                _lastServer = server;
                _lastConnectAction = connectAction;
                _log.Info($"Rapid states. Raising: waiting for service to connect - {server.DomainName}");
            }
        }

        /// <summary>
        /// Reads the status, usually the cached one. If it names a server, Disconnected is raised
        /// for it through the id filter, so a status whose id no longer matches is dropped. Without
        /// a server, an exception goes to crash reporting instead. The wrapped Disconnect is
        /// awaited in both cases.
        /// </summary>
        public async Task Disconnect()
        {
            var status = await Status();
            if (status.HasServerValue)
            {
                DecoratedOnStatusChanged(this, new VpnConnectionStatusChangedEventArgs(
                    status.Description,
                    VpnState.Disconnected,
                    TimeSpan.Zero,
                    status.ConnectionId));
            }
            else
            {
                _crashReporting.SendException(
                    new LorbeRelCoreException(
                        $"tried to disconnect, but vpn state was {status.State} and id {status.ConnectionId}"));
            }

            await _decorated.Disconnect();
        }

        public Task<VpnConnectionStatus> Status(bool periodicCheck = false)
        {
            return GetStatus(periodicCheck);
        }

        public async Task<VpnConnectionStatus> GetConnectionStatus()
        {
            return await _decorated.GetConnectionStatus();
        }

        public void SetDecoratorInstance(Func<IVpnConnectionService> del)
        {
            _decorated.SetDecoratorInstance(del);
        }

        /// <summary>
        /// Exit gives _lastActiveConnectionId a fresh random id, so later events that still carry
        /// the previous non-empty id are ignored.
        /// </summary>
        public void NotifyAdditionalState(VpnState vpnState)
        {
            if (vpnState == VpnState.Exit)
            {
                _lastActiveConnectionId = Guid.NewGuid();
            }

            _decorated.NotifyAdditionalState(vpnState);
        }

        private void RaiseVpnStatusChaged(VpnConnectionStatusChangedEventArgs args)
        {
            _log.Info($"Rapid states. Raising: {args.State} - {args.ServerDescription.DomainName}");
            // The cache is replaced before subscribers are notified, so a handler that calls
            // Status() sees the new state.
            _connectionStatus = new VpnConnectionStatus(args.State, args.ServerDescription, args.ConnectionId);
            StatusChanged?.Invoke(this, args);
        }

        private void RaiseVpnErrorOccurred(VpnManagerErrorOccurredEventArgs args)
        {
            ErrorOccurred?.Invoke(this, args);
        }

        /// <summary>
        /// Disconnects first, then raises the token validation event marked as coming from a
        /// connection authentication error, then awaits re-authentication.
        /// </summary>
        private async Task DisconnectAndTryAuthenticate()
        {
            await Disconnect();
            _messagingBus.RaiseEvent(
                new ValidateUserAuthenticationTokenMessagingBusEvent(
                    ValidateUserAuthenticationTokenSource.ConnectionAuthError));
            await _userDataSynchronizer.TryAuthenticate(true);
        }

        /// <summary>
        /// Async void event handler. The error reaches subscribers first, and the follow-up calls
        /// run inside try/catch because an exception leaving an async void method cannot be caught
        /// by the caller.
        /// </summary>
        private async void DecoratedOnErrorOccurred(object sender,
            VpnManagerErrorOccurredEventArgs e)
        {
            RaiseVpnErrorOccurred(e);
            try
            {
                var vpnConnection = await Status();
                if (vpnConnection.HasServerValue)
                {
                    // When the status has a server, the connection is dropped unless the current
                    // network allows auto-connect.
                    if (!_autoConnectResolver.IsNetworkAutoConnectable())
                    {
                        await Disconnect();
                    }
                }

                // An authentication failure goes to DisconnectAndTryAuthenticate whatever the
                // check above decided, and that method disconnects on its own.
                if (e.Error == VpnErrorType.AuthenticationFailed)
                {
                    await DisconnectAndTryAuthenticate();
                }
            }
            catch (Exception ex)
            {
                _log.Error("Service returned an error. ", ex);
            }

            _log.Info($"Error occurred: {e.ErrorMessage}");
        }

        private async void DecoratedOnStatusChanged(object sender, VpnConnectionStatusChangedEventArgs e)
        {
            Console.WriteLine($" Last connectionid: {_lastActiveConnectionId} event connectionId {e.ConnectionId}");
            // Drops an event only when both ids are set and they differ. Example: active id A with
            // event id B is ignored, while an event id or active id of Guid.Empty lets the event
            // through.
            if (_lastActiveConnectionId != e.ConnectionId &&
                _lastActiveConnectionId != Guid.Empty && e.ConnectionId != Guid.Empty)
            {
                _log.Info($"State: {e.State}, domain: {e.ServerDescription.DomainName} ignored");
                return;
            }

            RaiseVpnStatusChaged(e);
        }

        /// <summary>
        /// Called from the async lambda set up in the constructor. Reconnect error types other than
        /// the two below fall through the switch and do nothing.
        /// </summary>
        private async Task DecoratedOnVpnReconnectOnErrorOccurred(object sender,
            VpnReconnectOnErrorOccurredEventArgs e)
        {
            switch (e.VpnReconnectErrorType)
            {
                case VpnReconnectErrorType.KeyRotationFailure:
                    // Adopts the event's id first. The Connect below then replaces it again with
                    // the session id, because the private Connect reads the session and does not
                    // use the id passed in.
                    _lastActiveConnectionId = e.ConnectionId;
                    // With no earlier attempt there is no server to reconnect to, so nothing
                    // happens.
                    if (_lastAttemptServer != null)
                    {
                        await _messagingBus.RaiseEvent(new DirectToServerConnectionIntentNotification(_lastAttemptServer, string.Empty, _settingsManager.Get().VpnProtocol.GetAnalyticsDescription(), _lastAttemptServer.Category().GetAnalyticsDescription(), AnalyticsParameters.FormatServerName(_lastAttemptServer.DomainName),
                            "", _settingsManager.Get().VpnProtocol.GetProtocolTechnologyAnalyticsDescription(), null), e.ConnectionId);
                        await Connect(_lastAttemptServer, e.ConnectionId);
                    }
                    break;
                case VpnReconnectErrorType.AuthenticationFailed:
                    await DisconnectAndTryAuthenticate();
                    break;
            }
        }

        /// <summary>
        /// A non-periodic call returns the cached status and queries the wrapped service only when
        /// nothing is cached. A periodic check always queries and overwrites the cache.
        /// </summary>
        private async Task<VpnConnectionStatus> GetStatus(bool periodicCheck)
        {
            if (periodicCheck)
            {
                return _connectionStatus = await _decorated.Status();
            }

            return _connectionStatus ??= await _decorated.Status();
        }

        private async void OnServiceStatusChanged(object sender,
            ServiceStatusChangedEventArgs e)
        {
            // Replays a parked connect once per change into Started. _lastServiceStatus is set
            // before the await, so a second Started event that arrives meanwhile fails the check
            // and does not replay again.
            if (e.Status == ServiceStatus.Started && _lastServiceStatus != ServiceStatus.Started && _lastServer != null)
            {
                _lastServiceStatus = e.Status;
                // The replay uses a fresh random id rather than the session id, and _lastServer is
                // cleared only after the connect call completes.
                _lastActiveConnectionId = Guid.NewGuid();
                await _lastConnectAction.Invoke(_lastActiveConnectionId);
                _lastServer = null;
            }

            _lastServiceStatus = e.Status;
        }
    }
}
