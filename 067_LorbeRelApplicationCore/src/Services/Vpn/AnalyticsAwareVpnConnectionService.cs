/*
 * Wraps another VPN connection service, forwards every command and event subscription to it, and
 * turns the wrapped service's status, error and reconnect events into analytics notifications on
 * the messaging bus and crash reports. Connect records a connect intent (id, start time, flags)
 * before delegating. Status events are then sorted against that intent: a Connected event matching
 * it is reported as a success and clears the intent, while events no intent explains are reported
 * as connection resets. Power mode changes are tracked so most reset and connected analytics are
 * suppressed while the system is suspended.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Application;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Logging;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VpnReconnectOnErrorOccurredEventArgs = Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs;

namespace LorbeRel.Application.Core.Services.Vpn
{
    public class AnalyticsAwareVpnConnectionService : IVpnConnectionService
    {
        /// <summary>
        /// Wrapped service that receives every forwarded call and whose events drive the analytics
        /// below.
        /// </summary>
        private readonly IVpnConnectionService _decorated;
        private readonly IAppSettingsManager _settingsManager;
        private readonly ICrashReporting _crashReporter;
        private readonly CurrentUser _currentUser;
        private readonly LorbeRel.Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Id of the pending connect intent, set by Connect and by the reconnect handler and reset
        /// to Guid.Empty once a matching Connected event is reported.
        /// </summary>
        private Guid _connectIntentId;
        /// <summary>
        /// UTC time of the last Connect call, the base for seconds-to-connect and
        /// seconds-before-cancel values; the reconnect handler does not update it.
        /// </summary>
        private DateTime _lastConnectionIntentTime;
        /// <summary>
        /// True from a Connect or reconnect until a matching Connected event; while false, a
        /// Connecting event outside suspend is reported as a reset.
        /// </summary>
        private bool _connectionInitializationStarted;
        /// <summary>
        /// Set by Connect and Disconnect and cleared once a disconnect, cancel or success is
        /// reported; decides whether a Disconnected event counts as a requested close or a reset.
        /// </summary>
        private bool _connectionSessionCloseRequested;
        /// <summary>
        /// Start time for reset durations reported in Connected state; restarted on each power mode
        /// change and on each Disconnected or Connecting reset.
        /// </summary>
        private DateTime _connectionResetInitiateTime;
        private readonly IMessagingBus _messagingBus;
        private readonly ISystemEventBus _systemEventBus;
        private readonly IVpnCrashReporter _vpnConnectionLogsProvider;
        private readonly ILoggerQueue _loggerQueue;
        /// <summary>
        /// Starts at Resume so analytics are not suppressed before the first power event arrives.
        /// </summary>
        private SystemPowerModes _powerMode = SystemPowerModes.Resume;

        public AnalyticsAwareVpnConnectionService(IVpnConnectionService decorated,
            IMessagingBus messagingBus, ISystemEventBus systemEventBus,
            IAppSettingsManager settingsManager, ICrashReporting crashReporter,
            CurrentUser currentUser, IVpnCrashReporter vpnConnectionLogsProvider,
            ILoggerQueue loggerQueue)
        {
            _decorated = decorated;
            _messagingBus = messagingBus;
            _systemEventBus = systemEventBus;
            _settingsManager = settingsManager;
            _crashReporter = crashReporter;
            _currentUser = currentUser;
            _vpnConnectionLogsProvider = vpnConnectionLogsProvider;
            _loggerQueue = loggerQueue;
            // These handlers attach to the wrapped service's own events, so analytics run for
            // every status change, error and reconnect regardless of who else subscribes through
            // the forwarding events.
            _decorated.ErrorOccurred += DecoratedOnErrorOccurred;
            _decorated.StatusChanged += DecoratedOnStatusChanged;
            // The handler returns a Task, so it is wrapped in an async lambda to fit the void
            // event handler signature.
            _decorated.VpnReconnectOnErrorOccurred += async (s, e) =>
            {
                await DecoratedOnVpnReconnectOnErrorOccurred(s, e);
            };
            _systemEventBus.PowerModeChanged += OnSystemEventsOnPowerModeChanged;
        }

        /// <summary>
        /// Stores the new power mode and restarts the reset timer, so a reset reported in Connected
        /// state after a resume measures time from the power change.
        /// </summary>
        private void OnSystemEventsOnPowerModeChanged(object sender, SystemPowerModes e)
        {
            _powerMode = e;
            _connectionResetInitiateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Subscribers are attached directly to the wrapped service, so they receive its event args
        /// unchanged and independently of the analytics handlers.
        /// </summary>
        public event EventHandler<VpnConnectionStatusChangedEventArgs> StatusChanged
        {
            add => _decorated.StatusChanged += value;
            remove => _decorated.StatusChanged -= value;
        }

        public event EventHandler<VpnManagerErrorOccurredEventArgs> ErrorOccurred
        {
            add => _decorated.ErrorOccurred += value;
            remove => _decorated.ErrorOccurred -= value;
        }

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred
        {
            add => _decorated.VpnReconnectOnErrorOccurred += value;
            remove => _decorated.VpnReconnectOnErrorOccurred -= value;
        }

        /// <summary>
        /// Like the other overload, records the intent before delegating and passes the stored id,
        /// which equals connectionId.
        /// </summary>
        [Obsolete("Connection flow refactoring")]
        public async Task Connect(ServerDescription server, Guid connectionId)
        {
            InitializeConnectionData(connectionId);
            _loggerQueue.Enqueue("Executing connect using GRPC AnalyticsAwareVpnConnectionService old");
            await _decorated.Connect(server, _connectIntentId);
        }

        public async Task Connect(VpnConnectionSettings vpnConnectionSettings, Guid connectionId)
        {
            InitializeConnectionData(connectionId);
            _loggerQueue.Enqueue("Executing connect using GRPC AnalyticsAwareVpnConnectionService");
            await _decorated.Connect(vpnConnectionSettings, _connectIntentId);
        }

        /// <summary>
        /// Also marks a close as requested, so a Disconnected event with zero duration during this
        /// attempt is reported as a cancelled connect rather than a reset.
        /// </summary>
        private void InitializeConnectionData(Guid connectionId)
        {
            _connectIntentId = connectionId;
            _lastConnectionIntentTime = DateTime.UtcNow;
            _connectionInitializationStarted = true;
            _connectionSessionCloseRequested = true;
        }

        /// <summary>
        /// Marks the close as requested before delegating so the Disconnected event it causes is
        /// reported as a user disconnect, not a reset.
        /// </summary>
        public Task Disconnect()
        {
            _connectionSessionCloseRequested = true;
            return _decorated.Disconnect();
        }

        public Task<VpnConnectionStatus> Status(bool periodicCheck = false)
        {
            return _decorated.Status();
        }

        public async Task<VpnConnectionStatus> GetConnectionStatus()
        {
            return await _decorated.GetConnectionStatus();
        }

        public void SetDecoratorInstance(Func<IVpnConnectionService> del)
        {
            _decorated.SetDecoratorInstance(del);
        }

        private void DecoratedOnStatusChanged(object sender, VpnConnectionStatusChangedEventArgs e)
        {
            SendStatusChangedAnalytics(e);
        }

        /// <summary>
        /// Exit-node connections go to the meshnet path; otherwise the state picks the handler, and
        /// states other than Disconnected, Connecting and Connected raise nothing.
        /// </summary>
        private void SendStatusChangedAnalytics(VpnConnectionStatusChangedEventArgs e)
        {
            ConnectionDescription description = e.ServerDescription;

            if (description.IsExitNode)
            {
                SendMeshnetConnectionAnalytics(e);
                return;
            }

            switch (e.State)
            {
                case VpnState.Disconnected:
                    SendDisconnectedStateAnalytics(description.DomainName, e);
                    break;
                case VpnState.Connecting:
                    SendConnectingStateAnalytics(description.DomainName, e);
                    break;
                case VpnState.Connected:
                    SendConnectedStateAnalytics(description, e);
                    break;
            }
        }

        private void SendMeshnetConnectionAnalytics(VpnConnectionStatusChangedEventArgs e)
        {
            ConnectionDescription description = e.ServerDescription;
            VpnState state = e.State;

            switch (state)
            {
                case VpnState.Disconnected:
                    // A positive millisecond duration means a session existed, so it reports a
                    // disconnect; zero means the connection never came up, so it reports a cancel.
                    if (e.VpnConnectionDuration.TotalMilisecondsRounded() > 0)
                    {
                        _messagingBus.RaiseEvent(new MeshnetDisconnectToDeviceSuccessNotification());
                    }
                    else
                    {
                        _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceCancelNotification());
                    }

                    break;
                case VpnState.Connected:
                    _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceSuccessNotification());
                    break;
            }
        }

        private void SendConnectingStateAnalytics(string domainName, VpnConnectionStatusChangedEventArgs e)
        {
            // A Connecting event with no Connect intent and no suspend is a reset; with no intent
            // during suspend nothing is sent.
            if (!_connectionInitializationStarted && _powerMode != SystemPowerModes.Suspend)
            {
                SendConnectionResetAnalytics(e, domainName);
            }
            else if (_connectionInitializationStarted)
            {
                _messagingBus.RaiseEvent(new ConnectingNotification(
                        serverLoad: null,
                        AnalyticsParameters.FormatServerName(domainName),
                        vpnProviderVersion: e.VPNProviderVersion),
                        e.ConnectionId);
            }
        }

        /// <summary>
        /// Example: duration 12 s with a close requested outside suspend gives a Disconnected
        /// notification of 12; duration 0 with a close requested gives ConnectingCancelled with
        /// seconds since the last intent; every other case is a reset.
        /// </summary>
        private void SendDisconnectedStateAnalytics(string domainName, VpnConnectionStatusChangedEventArgs e)
        {
            if (e.VpnConnectionDuration.TotalSecondsRounded() > 0)
            {
                if (_connectionSessionCloseRequested && _powerMode != SystemPowerModes.Suspend)
                {
                    _messagingBus.RaiseEvent(new DisconnectedNotification(
                        e.VpnConnectionDuration.TotalSecondsRounded(),
                        AnalyticsParameters.FormatServerName(domainName),
                        vpnProviderVersion: e.VPNProviderVersion), e.ConnectionId);
                    // Cleared so that a later unrequested disconnect of the same session is
                    // reported as a reset.
                    _connectionSessionCloseRequested = false;
                }
                else
                {
                    SendConnectionResetAnalytics(e, domainName);
                }
            }
            else
            {
                // Unlike the branch above, this one does not check the power mode.
                if (_connectionSessionCloseRequested)
                {
                    _messagingBus.RaiseEvent(new ConnectingCancelledNotification(
                        (DateTime.UtcNow - _lastConnectionIntentTime).TotalSecondsRounded(),
                        AnalyticsParameters.FormatServerName(domainName),
                        vpnProviderVersion: e.VPNProviderVersion), e.ConnectionId);
                    _connectionSessionCloseRequested = false;
                }
                else
                {
                    SendConnectionResetAnalytics(e, domainName);
                }
            }
        }

        /// <summary>
        /// During suspend a Connected event sends nothing; otherwise it is a success only when it
        /// matches the current intent id, and a reset in every other case.
        /// </summary>
        private void SendConnectedStateAnalytics(ConnectionDescription description, VpnConnectionStatusChangedEventArgs e)
        {
            if (_powerMode != SystemPowerModes.Suspend)
            {
                // Comparing ids keeps a Connected event for a different connection from being
                // credited to the current intent.
                if (_connectionInitializationStarted && _connectIntentId.Equals(e.ConnectionId))
                {
                    _messagingBus.RaiseEvent(new ConnectedSuccessNotification(
                        (DateTime.UtcNow - _lastConnectionIntentTime).TotalSecondsRounded(),
                        AnalyticsParameters.FormatServerName(description.DomainName), description,
                        vpnProviderVersion: e.VPNProviderVersion), e.ConnectionId);
                    // Clears all intent state so the next unrequested Connected or Disconnected
                    // for this session is treated as a reset.
                    _connectionInitializationStarted = false;
                    _connectionSessionCloseRequested = false;
                    _connectIntentId = Guid.Empty;
                }
                else
                {
                    SendConnectionResetAnalytics(e, description.DomainName);
                }
            }
        }

        /// <summary>
        /// Builds the crash report from provider logs, settings and error details, sends it, then
        /// raises a failure notification for Connecting or a drop notification for Connected; in
        /// any other state only the report is sent.
        /// </summary>
        private async void DecoratedOnErrorOccurred(object sender, VpnManagerErrorOccurredEventArgs e)
        {
            ConnectionDescription description = e.ServerDescription;
            SettingsDto settings = _settingsManager.Get();
            // Settings are read before this await and notifications are raised after it completes.
            Dictionary<string, object> info = await _vpnConnectionLogsProvider.GetAdditionalInfo();
            info.AddRange(new Dictionary<string, object>()
            {
                { "Type", e.VpnType },
                { "ServerID", description.Id },
                { "Log", e.Log },
                {
                    "ErrorMessage",
                    e.ErrorMessage
                },
                {
                    "Auto connect",
                    settings.AutoConnect
                },
                {
                    "Connection intent type",
                    settings.ConnectionIntentType.ToString()
                },
                {
                    "Leak fix in progress", e.LeakFixInProgress
                },
                {
                    "UserType", _currentUser.User().GetType().Name
                },
                {
                    "ValsaliaVersion", e.VPNProviderVersion.IsNullOrEmpty() ? string.Empty : e.VPNProviderVersion
                },
                { "Full error", e.InnerError }
            });

            // With no crash reporter the report is skipped, but the notifications below are still
            // raised.
            _crashReporter?.SendException(new VpnConnectionFailedException(e.ErrorMessage),
                "ADDITIONAL INFO", info, true, true);
            if (e.State == VpnState.Connecting)
            {
                _messagingBus.RaiseEvent(new ConnectingFailureNotification(
                    e.ErrorMessage, AnalyticsParameters.FormatServerName(description.DomainName),
                    vpnProviderVersion: e.VPNProviderVersion), e.ConnectionId);
            }
            else if (e.State == VpnState.Connected)
            {
                _messagingBus.RaiseEvent(new ConnectionDropNotification(
                    e.VpnConnectionDuration.TotalSecondsRounded(),
                    AnalyticsParameters.FormatServerName(description.DomainName), e.ErrorMessage,
                    vpnProviderVersion: e.VPNProviderVersion), e.ConnectionId);
            }
        }

        /// <summary>
        /// Disconnected and Connecting resets use the reported connection duration and restart the
        /// reset timer; Connected resets use the time since that timer. Example: a Connecting reset
        /// at time T followed by a Connected reset at T+7 s reports 7. Any other state reports
        /// null.
        /// </summary>
        private void SendConnectionResetAnalytics(AbstractVpnConnectionStatusChangedArgs e,
            string domainName)
        {
            int? initiateProtectionTimeElapsed = null;

            switch (e.State)
            {
                case VpnState.Disconnected:
                case VpnState.Connecting:
                    initiateProtectionTimeElapsed = e.VpnConnectionDuration.TotalSecondsRounded();
                    _connectionResetInitiateTime = DateTime.UtcNow;
                    break;
                case VpnState.Connected:
                    initiateProtectionTimeElapsed =
                        (DateTime.UtcNow - _connectionResetInitiateTime).TotalSecondsRounded();
                    break;
            }

            _messagingBus.RaiseEvent(new ConnectionResetNotification(
                initiateProtectionTimeElapsed,
                AnalyticsParameters.FormatServerName(domainName), e.State.ToString()),
                e.ConnectionId);
        }

        /// <summary>
        /// Re-arms the intent with the reconnect's id so the following Connected event is reported
        /// as a success, measured from the last Connect call's time.
        /// </summary>
        private async Task DecoratedOnVpnReconnectOnErrorOccurred(object sender, VpnReconnectOnErrorOccurredEventArgs e)
        {
            _connectIntentId = e.ConnectionId;
            _connectionInitializationStarted = true;

            _log.Info($"Error occurred while connected, reconnecting. Error: {e.ErrorText}");
            // The connection-specific notification is awaited before the general error
            // notification is raised.
            await _messagingBus.RaiseEvent(new VpnReconnectOnErrorConnectionNotification(), e.ConnectionId);
            await _messagingBus.RaiseEvent(new VpnReconnectOnErrorNotification(e.ErrorText));
        }

        /// <summary>
        /// Only the power mode subscription is removed here.
        /// </summary>
        public void Dispose()
        {
            _systemEventBus.PowerModeChanged -= OnSystemEventsOnPowerModeChanged;
        }

        public void NotifyAdditionalState(VpnState vpnState)
        {
            _decorated.NotifyAdditionalState(vpnState);
        }
    }
}
