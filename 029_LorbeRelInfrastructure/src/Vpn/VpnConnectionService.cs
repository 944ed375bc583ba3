/*
 * Drives VPN connect, disconnect, status and reconnect by delegating to the VpnService chosen for
 * a VPN technology, and passes each call the WCF service, the gRPC manager and the bidirectional
 * gRPC flag read at that moment. _vpnService is the shared state that decides which technology
 * handles calls. It is set from the stored protocol at construction, on a Disconnected report and
 * when the service stops running, and from the protocol on each connect and each other state
 * report. WCF service events are turned into this class's events by the current VpnService, and
 * the constructor forwards those events to the in-process event facade. Where a decorator factory
 * has been set, that outer instance is handed on instead of this.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Vpn;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.ServiceProxy.Vpn;
using VpnReconnectOnErrorOccurredEventArgs = Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs;
using ServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;

namespace LorbeRel.Infrastructure.Vpn
{
    public class VpnConnectionService : IVpnConnectionService
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Returned by the status methods while the last health check says the service is not
        /// running, so no call reaches the service then.
        /// </summary>
        private readonly VpnConnectionStatus _defaultConnectionStatus = VpnConnectionStatus.BuildEmptyStatus();
        private readonly IAppDeprecationService _appDeprecationService;
        private readonly CurrentUser _currentUser;
        private readonly IGrpcFeatureFlag _grpcFeatureFlag;
        private readonly IVpnConnectionManagerGrpc _connectionManager;
        private readonly IMessagingBus _messagingBus;
        private readonly IServiceHealthChecker _serviceHealthChecker;
        /// <summary>
        /// Maps a technology to its service; called on every switch of _vpnService.
        /// </summary>
        private readonly Func<VpnTechnology, VpnService> _serviceResolver;
        private readonly IAppSettingsManager _settings;
        private readonly LorbeRel.Core.Models.Settings.IConnectionFlowConfigStore _connectionFlowConfig;
        private readonly IWcfVpnService _vpnWcfService;
        /// <summary>
        /// Not readonly: reassigned by Connect, the state-change handler and
        /// OnServiceStatusChanged.
        /// </summary>
        private VpnService _vpnService;

        /// <summary>
        /// Factory for the outermost wrapper of this service; while null, GetDecoratorInstance
        /// falls back to this.
        /// </summary>
        protected Func<IVpnConnectionService> DecoratorInstance;

        public event EventHandler<VpnManagerErrorOccuredEventArgs> ErrorOccured;

        public event EventHandler<VpnConnectionStatusChangedEventArgs> StatusChanged;

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

        public VpnConnectionService(
            IWcfVpnService vpnWcfService,
            Func<VpnTechnology, VpnService> serviceResolver,
            IAppSettingsManager settings,
            CurrentUser currentUser,
            IServiceHealthChecker serviceHealthChecker,
            IAppDeprecationService appDeprecationService,
            IMessagingBus messagingBus,
            IGrpcFeatureFlag grpcFeatureFlag,
            IVpnConnectionManagerGrpc connectionManager,
            BrareVan.Communication.InProcess.IEventFacade eventFacade,
            LorbeRel.Core.Models.Settings.IConnectionFlowConfigStore connectionFlowConfig
        )
        {
            _settings = settings;
            _connectionFlowConfig = connectionFlowConfig;
            _currentUser = currentUser;
            _serviceHealthChecker = serviceHealthChecker;
            _grpcFeatureFlag = grpcFeatureFlag;
            _connectionManager = connectionManager;
            _appDeprecationService = appDeprecationService;
            _messagingBus = messagingBus;
            _vpnWcfService = vpnWcfService;
            _serviceResolver = serviceResolver;
            // Chosen before any connect so Status, Disconnect and Reconnect have a service to
            // delegate to from the start.
            _vpnService = StoredProtocolService();

            _vpnWcfService.VpnStateChangedEvent += RaiseVpnServiceOnVpnStateChanged;
            _vpnWcfService.VpnErrorOccuredEvent += RaiseVpnServiceOnVpnErrorOccured;
            _vpnWcfService.VpnReconnectOnErrorOccurredEvent += RaiseVpnReconnectOnErrorOccurred;

            // The app's handlers (VpnConnection, the timeout, analytics and reauthentication
            // handlers, the auto-connector, the error notices) take these events as bus messages.
            StatusChanged += (_, e) => eventFacade.Publish(new LorbeRel.Core.Messages.Connection.VpnConnectionServiceStatusChanged(
                e.Server.Describe(), e.State, e.VpnConnectionDuration, e.ConnectionId, e.VPNProviderVersion)).SafeIgnore();
            // Each field of the error args is copied into the bus message, including the leak fix
            // flag and log.
            ErrorOccured += (_, e) => eventFacade.Publish(new LorbeRel.Core.Messages.Connection.VpnManagerErrorOccurred(e.Error, e.ErrorMessage, e.VpnType,
                e.Server.Describe(), e.State, e.VpnConnectionDuration, e.ConnectionId, e.VPNProviderVersion, e.InnerError, e.Log, e.LeakFixInProgress)).SafeIgnore();
            // The reconnect error type converts by name; a name the core enum lacks becomes
            // Unknown instead of failing.
            VpnReconnectOnErrorOccurred += (_, e) => eventFacade.Publish(new LorbeRel.Core.Messages.Connection.VpnReconnectOnErrorOccurred(e.ErrorText,
                Enum.TryParse(e.VpnReconnectErrorType.ToString(), out LorbeRel.Core.Models.Vpn.VpnReconnectErrorType type) ? type : LorbeRel.Core.Models.Vpn.VpnReconnectErrorType.Unknown)).SafeIgnore();
        }

        /// <summary>
        ///     Gets the current connection status. It could be current connection, pending connection (if one is established)
        ///     or the default status, if there is no connection.
        /// </summary>
        public async Task<VpnConnectionStatus> GetConnectionStatus()
        {
            // Short-circuits with the empty status so a stopped service is never queried.
            if (!_serviceHealthChecker.LastServiceStatus.IsRunning())
            {
                return _defaultConnectionStatus;
            }

            return await _vpnService.GetConnectionStatus(_vpnWcfService, this, _connectionManager, await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled());
        }

        private void RaiseVpnServiceOnVpnErrorOccured(object sender, LorbeRel.Core.Models.VpnProxy.VpnErrorOccuredArgsProxy e)
        {
            // The current service maps the proxy args, so the mapping follows whichever technology
            // is selected when the event arrives.
            ErrorOccured?.Invoke(this,
                _vpnService.OnVpnErrorOccured(e, GetDecoratorInstance()));
        }

        private void RaiseVpnReconnectOnErrorOccurred(object sender, LorbeRel.Core.Models.VpnProxy.VpnReconnectOnErrorOccurredEventArgsProxy e)
        {
            VpnReconnectOnErrorOccurred?.Invoke(this,
                _vpnService.OnRaiseVpnReconnectOnErrorOccurred(e, GetDecoratorInstance()));
        }

        /// <summary>
        ///     Connects to Vpn.
        /// </summary>
        /// <param name="vpnConnectionSettings">The server to connect to and how.</param>
        /// <param name="connectionId">Connection ID.</param>
        public async Task Connect(VpnConnectionSettings vpnConnectionSettings, System.Guid connectionId, System.Threading.CancellationToken ct = default)
        {
            // Built up front so both refusals and the error path can report the same server in
            // their Disconnected events.
            IServer connectable = new VpnServer(vpnConnectionSettings.ServerDescription, GetDecoratorInstance());

            // Raised before the subscription and deprecation checks, so refused attempts still
            // record this step.
            _messagingBus.RaiseEvent(new ConnectionStepReachedNotification(ConnectionStepType.VpnConnectionService.GetAnalyticsDescription()));

            // Without an active subscription the attempt ends at once with Disconnected, zero
            // duration and the caller's connection id.
            if (!_currentUser.User().IsSubscriptionActive())
            {
                StatusChanged?.Invoke(this, new VpnConnectionStatusChangedEventArgs(connectable, VpnState.Disconnected, TimeSpan.Zero, connectionId));
                return;
            }

            // A true result from the deprecation check refuses the connect the same way.
            if (await _appDeprecationService.DeprecationCheck())
            {
                StatusChanged?.Invoke(this, new VpnConnectionStatusChangedEventArgs(connectable, VpnState.Disconnected, TimeSpan.Zero, connectionId));
                return;
            }

            // Core exceptions, and a protocol with no technology (CalroRio), become an error event;
            // any other exception reaches the caller.
            try
            {
                // The technology follows the protocol this connect uses (the one the protocol list chose).
                _vpnService = _serviceResolver(VpnTechnologyExtensions.VpnTechnologyFromProtocol(vpnConnectionSettings.VpnProtocol)!.Value);
                // _vpnService is already switched at this point, so if this call throws, later
                // calls still use the new technology.
                await _vpnService.Connect(vpnConnectionSettings.ServerDescription, connectionId, _vpnWcfService, _connectionManager, await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled(), vpnConnectionSettings.VpnProtocol);
            }
            catch (Exception exception) when (exception is LorbeRelCoreException or ArgumentOutOfRangeException)
            {
                // Joins the outer and inner messages on a new line; with outer "A" and inner "B"
                // the text is "A", newline, "B", and with no inner it is just "A".
                var message = exception.Message +
                              (exception.InnerException != null ? Environment.NewLine + exception.InnerException.Message : string.Empty);

                // Builds proxy error args of type Unknown, with an empty connection and
                // Disconnected state, and sends them through the same handler as service errors.
                RaiseVpnServiceOnVpnErrorOccured(this,
                    new LorbeRel.Core.Models.VpnProxy.VpnErrorOccuredArgsProxy(new LorbeRel.Core.Models.VpnProxy.VpnErrorProxy(LorbeRel.Core.Models.VpnProxy.VpnErrorTypeProxy.Unknown, message),
                    new LorbeRel.Core.Models.VpnProxy.VpnConnectionProxy(), LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Disconnected, TimeSpan.Zero, null, ""));
                // No report of the service follows, so the attempt is closed as the refusals above are.
                StatusChanged?.Invoke(this, new VpnConnectionStatusChangedEventArgs(connectable, VpnState.Disconnected, TimeSpan.Zero, connectionId));
            }
        }

        /// <summary>
        ///     Disconnects from the vpn.
        /// </summary>
        public async Task Disconnect()
        {
            // Only LorbeRelCoreException is logged and swallowed; VpnService.Disconnect wraps
            // channel failures into that type, so those end here, while other exceptions reach the
            // caller.
            try
            {
                // The technology of the last connect stays in use until the next connect picks one.
                await _vpnService.Disconnect(_vpnWcfService, _connectionManager, await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled());
            }
            catch (LorbeRelCoreException lorbeRelCoreException)
            {
                _log.ErrorException("Error while disconnecting. ", lorbeRelCoreException);
            }
        }

        public async Task<VpnConnectionStatus> Status(bool periodicCheck = false)
        {
            if (!_serviceHealthChecker.LastServiceStatus.IsRunning())
            {
                return _defaultConnectionStatus;
            }

            // Same health short-circuit as GetConnectionStatus, but the decorator instance is
            // handed to the service.
            return await _vpnService.GetConnectionStatus(_vpnWcfService, GetDecoratorInstance(), _connectionManager, await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled());
        }

        /// <summary>
        ///     Reconnects if app has Connected status.
        /// </summary>
        public async Task Reconnect()
        {
            // The health status is only logged; the reconnect below runs whatever it is.
            _log.Info($"Reconnect called. Last service status: {_serviceHealthChecker.LastServiceStatus}");

            // Each reconnect gets a fresh connection id; the service reconnects only when its
            // status shows a connection in progress or established.
            await _vpnService.Reconnect(_vpnWcfService, GetDecoratorInstance(), await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled(), _connectionManager, Guid.NewGuid());
        }

        /// <summary>
        ///     Reconnects with the specified connection id.
        /// </summary>
        public async Task ReconnectWithSpecifiedConnectionId(Guid connectionId)
        {
            // Keeps the caller's id, so events of the reconnect carry it.
            await _vpnService.Reconnect(_vpnWcfService, GetDecoratorInstance(), await _grpcFeatureFlag.GetIsBidirectionalGrpcEnabled(), _connectionManager, connectionId);
        }

        public virtual void SetDecoratorInstance(Func<IVpnConnectionService> instance)
        {
            DecoratorInstance = instance;
        }

        #region IWcfVpnClient

        /// <summary>
        /// Intentionally empty; additional states from the service are ignored.
        /// </summary>
        public void NotifyAdditionalState(VpnState vpnState)
        {
            //do nothing
        }

        #endregion

        /// <summary>
        /// A service that is no longer running has no tunnel, so the stored protocol's technology's
        /// service is used again, as after a disconnect.
        /// </summary>
        public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, System.Threading.CancellationToken ct)
        {
            // Running states leave the current service in place; any other status resets it to the
            // stored protocol's technology.
            if (!status.Status.IsRunning())
            {
                _vpnService = StoredProtocolService();
            }

            return Task.CompletedTask;
        }

        #region IWcfVpnClient Events

        /// <summary>
        /// The service is reselected before it maps the args, so the event is built by the
        /// technology that matches the reported state.
        /// </summary>
        private void RaiseVpnServiceOnVpnStateChanged(object sender, LorbeRel.Core.Models.VpnProxy.VpnStateChangedArgsProxy e)
        {
            // On disconnect, fall back to the stored protocol's technology. Otherwise follow the
            // protocol the service reports, which may differ from the settings.
            if (e.State == LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Disconnected)
            {
                _vpnService = StoredProtocolService();
            }
            else
            {
                // Follows the protocol in the reported connection, which the settings need not
                // match.
                _vpnService = _serviceResolver(e.Connection.VpnProtocol.MapTechnology());
            }

            // StatusChanged listeners include the forwarder to the event facade set up in the
            // constructor.
            StatusChanged?.Invoke(this, _vpnService.OnVpnStateChanged(e, GetDecoratorInstance()));
        }

        #endregion

        /// <summary>
        /// The service of the technology of the protocol the protocol list stores (its store's values
        /// as last read), as a connect takes its technology from its protocol. A protocol with no
        /// technology (CalroRio) takes the settings' technology.
        /// </summary>
        private VpnService StoredProtocolService()
        {
            try
            {
                // Reads the store's cached value, with no fresh read, and may therefore lag behind
                // a recent change to the store.
                return _serviceResolver(VpnTechnologyExtensions.VpnTechnologyFromProtocol(_connectionFlowConfig.Cached.VpnProtocol)!.Value);
            }
            catch (ArgumentOutOfRangeException)
            {
                // The app settings are read at each call, so the fallback uses the current
                // technology setting.
                return _serviceResolver(_settings.Get().VpnTechnology);
            }
        }

        private IVpnConnectionService GetDecoratorInstance()
        {
            // The factory is invoked on every call, so each event or delegation receives the
            // instance it yields at that moment.
            return DecoratorInstance != null ?
                DecoratorInstance() : this;
        }
    }
}
