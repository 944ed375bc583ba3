/*
 * Connects a gRPC client to a local VPN connection manager. Connect and disconnect calls from the
 * client come in here, and status, error and reconnect events from the manager are mapped to proxy
 * contracts and sent back through a notifier. A connect request picks a config builder for the
 * protocol, builds the configuration text and passes it to the manager. The original request is
 * stored as the connection's Tag, and later handlers cast it back to read the protocol and server
 * name. Each status event first adjusts split tunneling, and a new supported state also runs leak
 * fixing before it is reported.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using INetworkAdapterInformationService = LorbeRel.Service.NetworkAdapter.INetworkAdapterInformationService;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.ConnectionTimeTracking;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Security;
using LorbeRel.Service.Settings;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.ServiceProxy.Vpn;
using Liberation.Vpn.VPN;
using VpnState = Liberation.Vpn.VPN.VpnState;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Service.Contracts.Configuration;

namespace LorbeRel.Service.VpnService
{
    public sealed class VpnConnectionManagerGrpc : IGrpcService<IVpnConnectionManagerGrpc>, IVpnConnectionManagerGrpc
    {
        private readonly VpnConnectionManager _vpnConnectionManager;
        private readonly IGrpcVpnServiceNotifier _vpnEventsCallback;
        private readonly ProxyContractsMapper _mapper;
        /// <summary>
        /// Runs only while a connection is established. Connected starts it, Connecting or
        /// Disconnect stops it, and Disconnected zeroes it, so Elapsed gives the current or last
        /// session length.
        /// </summary>
        private readonly Stopwatch _establishedConnectionStopwatch;
        private readonly ILog _logger = LogProvider.GetLogger("Program");
        /// <summary>
        /// The last state the status handler accepted. It starts as Disconnected and decides
        /// whether Connect captures fresh main adapter information.
        /// </summary>
        private VpnState _currentSupportedState;
        private readonly Func<VpnProtocolProxy, IVpnConfig> _vpnConfigResolver;
        private readonly LeakGuard _leakGuard;
        private readonly IMessagingBus _messagingBus;
        private readonly SettingsManager _settings;
        private readonly INetworkAdapterInformationService _networkAdapterInformationService;
        /// <summary>
        /// Captured by Connect while disconnected, so it describes the physical network before the
        /// tunnel exists. Split tunneling needs it once the connection comes up.
        /// </summary>
        private NetworkAdapterInformation _lastMainAdapterInfo;
        private readonly SplitTunnelingService _splitTunnelingService;
        private readonly ICrashReporting _crashReporting;
        /// <summary>
        /// True while leak fixing runs for a state change, so any error raised meanwhile is flagged
        /// to the client.
        /// </summary>
        private bool _leakFixInProgress;

        public VpnConnectionManagerGrpc(
            VpnConnectionManager vpnConnectionManager,
            IGrpcVpnServiceNotifier vpnEventsCallback,
            ProxyContractsMapper mapper,
            Func<VpnProtocolProxy, IVpnConfig> vpnConfigResolver,
            LeakGuard leakGuard,
            IMessagingBus messagingBus,
            SettingsManager settings,
            INetworkAdapterInformationService networkAdapterInformationService,
            SplitTunnelingService splitTunnelingService,
            ICrashReporting crashReporting)
        {
            _vpnConnectionManager = vpnConnectionManager;
            _vpnEventsCallback = vpnEventsCallback;
            _mapper = mapper;
            _vpnConfigResolver = vpnConfigResolver;
            _leakGuard = leakGuard;
            _messagingBus = messagingBus;
            _settings = settings;
            _networkAdapterInformationService = networkAdapterInformationService;
            _currentSupportedState = VpnState.Disconnected;
            // These subscriptions are never removed in this class, so every manager event during
            // the object's lifetime goes through these handlers.
            _vpnConnectionManager.StatusChanged += CallbackStatusChanged;
            _vpnConnectionManager.ErrorOccured += CallbackErrorOccurred;
            _vpnConnectionManager.VpnReconnectOnErrorOccurred += CallbackVpnReconnectOnErrorOccurred;
            _establishedConnectionStopwatch = new Stopwatch();
            _splitTunnelingService = splitTunnelingService;
            _crashReporting = crashReporting;
        }

        private void CallbackErrorOccurred(object sender, VpnErrorOccuredEventArgs e)
        {
            // Each error report carries the session time at the moment of the error, whether leak
            // fixing was running, and the error's details as the log.
            VpnErrorOccuredArgsProxy vpnErrorOccuredArgsProxy = _mapper.Map(e, _establishedConnectionStopwatch.Elapsed);
            vpnErrorOccuredArgsProxy.LeakFixInProgress = _leakFixInProgress;
            vpnErrorOccuredArgsProxy.Log = e.Error.Details;
            _vpnEventsCallback.VpnErrorOccured(vpnErrorOccuredArgsProxy);
        }

        public async Task Connect(VpnConnectionProxy connection)
        {
            // The analytics step is raised before the null check, so it is recorded even for a
            // null request.
            _messagingBus.RaiseEvent(new ConnectionStepReachedNotification(ConnectionStepType.VpnConnectionManagerProxy.GetAnalyticsDescription()));
            Guard.NotNull(connection, nameof(connection));
            try
            {
                // Adapter information is captured only from the Disconnected state. A connect
                // issued while already connecting or connected keeps the earlier capture, which
                // was taken without the tunnel.
                if (_currentSupportedState == VpnState.Disconnected)
                {
                    _lastMainAdapterInfo = _networkAdapterInformationService.GetMainNetworkAdapterInformation();
                    _logger.Info($"Local adapter name: {_lastMainAdapterInfo?.Name} with IP {_lastMainAdapterInfo?.Ipv4Address}");
                }

                IVpnConfig vpnConfig = _vpnConfigResolver(connection.VpnProtocol);
                // Only the config build is timed. Its milliseconds go out as a BuildConfig
                // time-track event tagged with the formatted server name.
                Stopwatch creatingSw = Stopwatch.StartNew();
                string configuration = await vpnConfig.Build(connection);
                creatingSw.Stop();
                await _messagingBus.RaiseEvent(new ConnectingTimeTrackNotification(creatingSw.ElapsedMilliseconds.SafeLongToInt(), ConnectionTimeTrackType.BuildConfig, AnalyticsParameters.FormatServerName(connection.DomainName)));
                // The request is stored as Tag so the status handlers can recover its protocol and
                // domain name by casting.
                await _vpnConnectionManager.Connect(new VpnConnection(configuration, connection.UserName, connection.Password, connection.VpnProtocol.GetDescription())
                {
                    DnsHosts = connection.DnsHosts.ToArray(),
                    Tag = connection
                });
            }
            catch (LorbeRelCoreException exception)
            {
                // Only core exceptions are caught. The client gets an Unknown error with
                // Disconnecting state and zero elapsed time, and the exception is rethrown to the
                // caller.
                _logger.Error("Failed connect to VPN " + exception.Message);
                VpnErrorProxy error = new VpnErrorProxy(VpnErrorTypeProxy.Unknown, exception.Message);
                _vpnEventsCallback.VpnErrorOccured(new VpnErrorOccuredArgsProxy(error, connection, VpnStateProxy.Disconnecting, TimeSpan.Zero));
                throw;
            }
        }

        public Task Disconnect()
        {
            // Stopping first freezes the session time, so reports sent between this call and the
            // Disconnected event show the length at the disconnect request.
            _establishedConnectionStopwatch.Stop();
            return _vpnConnectionManager.Disconnect();
        }

        public async Task<VpnConnectionStatusProxy> GetCurrentConnection()
        {
            // Pairs the manager's current status with the session time from the stopwatch.
            return _mapper.Map(_vpnConnectionManager.VpnStatus, _establishedConnectionStopwatch.Elapsed);
        }

        private async void CallbackStatusChanged(object sender, VpnStatusChangedEventArgs e)
        {
            // Split tunneling is applied for every event, including repeats of the current state,
            // before the state filter below.
            ApplySplitTunneling(e.Status, _lastMainAdapterInfo);
            // The state is recorded before the first await, so a repeat event with the same
            // state arriving meanwhile is filtered out by this check.
            var isStateChange = (VpnEventsCallback.IsStateSupported(e.Status.State) && e.Status.State != _currentSupportedState) || e.ForceFixLeaks;
            if (isStateChange)
            {
                _currentSupportedState = e.Status.State;
            }

            if (e.Status.State == VpnState.Connected)
            {
                // Taken before the awaits below, so the connect time does not include the time
                // spent reporting the cancel duration.
                DateTime connectionEstablished = DateTime.UtcNow;

                await Task.Factory.StartNew(() => _messagingBus.RaiseEvent(new ConnectingTimeTrackNotification(_vpnConnectionManager.ConnectionCancelDuration.SafeLongToInt(), ConnectionTimeTrackType.CancelConnection, AnalyticsParameters.FormatServerName(((VpnConnectionProxy)e.Status.Connection.Tag).DomainName), e.LibraryVersion)));
                // For example, a ConnectionStartDate 4.2 s before establishment gives a VpnConnect
                // time of about 4200 ms.
                await Task.Factory.StartNew(() => _messagingBus.RaiseEvent(new ConnectingTimeTrackNotification((connectionEstablished - _vpnConnectionManager.ConnectionStartDate).TotalMilisecondsRounded(), ConnectionTimeTrackType.VpnConnect, AnalyticsParameters.FormatServerName(((VpnConnectionProxy)e.Status.Connection.Tag).DomainName), e.LibraryVersion)));
            }

            // A newer state recorded while the Connected reports were awaited makes this event
            // stale, so it neither fixes leaks nor reaches the client.
            if (isStateChange && e.Status.State == _currentSupportedState)
            {
                _leakFixInProgress = true;

                var watch = Stopwatch.StartNew();
                // Leak fixing uses the config for the connection's protocol, found again through
                // the Tag set by Connect.
                await _leakGuard.FixLeaks(e.Status, GetVpnConfig(e.Status.Connection), e.LibraryVersion);
                watch.Stop();
                // Cleared before the state is sent, so only errors raised during the fix itself
                // are flagged.
                _leakFixInProgress = false;
                _logger.Info($"================ FIX LEAKS {watch.ElapsedMilliseconds}");
                try
                {
                    // The stopwatch is updated for the new state and its reading goes out with the
                    // event. A gRPC failure while sending is only logged, so the handler does not
                    // throw.
                    _vpnEventsCallback.OnVpnStateChanged(_mapper.Map(e, SetConnectionTimerState(e.Status.State)));
                }
                catch (MelranexClientGrpcException ex)
                {
                    _logger.ErrorException("Error sending status update.", ex);
                }
            }
        }

        private void ApplySplitTunneling(VpnStatus status, NetworkAdapterInformation lastMainAdapterInformation)
        {
            var settings = _settings.GetSplitTunnelingSettings();
            // Any state not listed here leaves split tunneling as it is.
            switch (status.State)
            {
                case VpnState.Disconnected:
                case VpnState.Disconnecting:
                    _splitTunnelingService.DisableDisconnectedSplitTunneling();
                    break;
                case VpnState.Connecting:
                    // Reports whether split tunneling is enabled, which mode is set and how many
                    // apps are listed. The first two are each sent as one of two fixed codes.
                    _messagingBus.RaiseEvent(new SplitTunnelingOnConnectingNotification(settings.IsEnabled ? "991lpu648" : "128cfm446", (settings.Mode == ServiceSplitTunnelingMode.VpnDisabledForApps ? "179nev821" : "912uxr733"), settings.Apps.Length));
                    break;
                case VpnState.Connected:
                    // Split tunneling cannot be turned on without the adapter that Connect
                    // captured, so the failure goes to analytics, crash reporting and the log.
                    if (lastMainAdapterInformation is null)
                    {
                        _messagingBus.RaiseEvent(new SplitTunnelingFailedToEnableNotification(SplitTunnelingError.NoMainAdapterInformation, string.Empty));
                        _crashReporting.SendException(new SplitTunnelingException("VpnConnectionManagerProxy does not have main adapter information. Splittunneling is disabled"), true, true);
                        _logger.Error("VpnConnectionManagerProxy does not have main adapter information. SplitTunneling is disabled");
                        return;
                    }
                    // Turning split tunneling on needs both the address assigned by the VPN and
                    // the main adapter.
                    if (status.AssignedIpInformation != null)
                    {
                        _splitTunnelingService.TurnOnSplitTunneling(status.AssignedIpInformation, lastMainAdapterInformation);
                    }
                    else
                    {
                        _messagingBus.RaiseEvent(new SplitTunnelingFailedToEnableNotification(SplitTunnelingError.NoVpnAdapterInformation, string.Empty));
                        _crashReporting.SendException(new SplitTunnelingException("Failed to get VPN adapter information. Splittunneling is disabled"), true, true);
                        _logger.Error("Failed to get VPN adapter information. SplitTunneling is disabled");
                    }
                    break;
            }
        }

        /// <summary>
        /// Reconnect notices are mapped and forwarded without a stopwatch reading, unlike errors
        /// and status changes.
        /// </summary>
        private void CallbackVpnReconnectOnErrorOccurred(object sender, VpnReconnectOnErrorOccurredEventArgs e)
        {
            VpnReconnectOnErrorOccurredEventArgsProxy argsProxy = _mapper.Map(e);
            _vpnEventsCallback.VpnReconnectOnErrorOccurred(argsProxy);
        }

        private IVpnConfig GetVpnConfig(VpnConnection connection)
        {
            // Assumes the connection was created by Connect, whose Tag holds the original request.
            VpnConnectionProxy connectionProxy = (VpnConnectionProxy)connection.Tag;
            return _vpnConfigResolver(connectionProxy.VpnProtocol);
        }

        /// <summary>
        /// Updates the session stopwatch for the new state and returns the session length to report
        /// with it. States not listed here return zero.
        /// </summary>
        private TimeSpan SetConnectionTimerState(VpnState state)
        {
            TimeSpan lastConnectionTime = TimeSpan.Zero;
            switch (state)
            {
                case VpnState.Disconnected:
                    // For example, after 90 s connected, a Disconnected event returns 90 s and
                    // zeroes the stopwatch for the next session.
                    lastConnectionTime = _establishedConnectionStopwatch.Elapsed;
                    _establishedConnectionStopwatch.Reset();
                    break;
                case VpnState.Connected:
                    // Restart zeroes the stopwatch and starts it, so every Connected begins a
                    // fresh session count and reports zero.
                    _establishedConnectionStopwatch.Restart();
                    break;
                case VpnState.Connecting:
                    // Reports the time so far and pauses without zeroing. A later Connected
                    // restarts from zero anyway.
                    lastConnectionTime = _establishedConnectionStopwatch.Elapsed;
                    _establishedConnectionStopwatch.Stop();
                    break;
            }
            return lastConnectionTime;
        }
    }
}
