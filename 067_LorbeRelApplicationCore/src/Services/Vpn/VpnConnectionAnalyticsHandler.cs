/*
 * Turns VPN status changes, VPN manager errors and reconnect-on-error events into analytics
 * notifications on the messaging bus, and sends crash reports for errors. The status handler keeps
 * state between calls: the connect and disconnect intent ids, the time of the last connect intent,
 * flags for a started connect or disconnect, the last connected server, and the power mode taken
 * from the system event bus. Connecting and Disconnecting set this state. Connected and
 * Disconnected read and clear it to choose a success, cancel, disconnect or reset notification.
 * Exit-node connections take a separate meshnet branch. Dispose unsubscribes from power mode
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Connection;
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
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Vpn;

public class VpnConnectionAnalyticsHandler : IEventHandler<VpnManagerErrorOccurred>, IEventHandler<VpnReconnectOnErrorOccurred>, IEventHandler<VpnConnectionServiceStatusChanged>, IDisposable
{
    private readonly LorbeRel.Core.Interfaces.Settings.IAppSettingsManager _settingsManager;
    private readonly ICrashReporting _crashReporter;
    private readonly CurrentUser _currentUser;
    /// <summary>
    /// Id of the connection whose connect intent is tracked. A repeated Connecting with this id
    /// keeps the first intent time.
    /// </summary>
    private Guid _connectIntentId = Guid.Empty;
    private Guid _disconnectIntentId = Guid.Empty;
    /// <summary>
    /// Start of the current connect intent. Success and cancelled-connect durations are measured
    /// from this time.
    /// </summary>
    private DateTime _lastConnectionIntentTime = DateTime.MinValue;
    /// <summary>
    /// Set when a connect intent starts and cleared by a Connected with a matching id. While it is
    /// false, Connecting and Connected are reported as resets.
    /// </summary>
    private bool _connectionInitializationStarted;
    /// <summary>
    /// Set on Disconnecting and cleared once a disconnect or cancel notification goes out. Without
    /// it, a Disconnected is reported as a reset.
    /// </summary>
    private bool _connectionSessionCloseRequested;
    /// <summary>
    /// Reference time for the reset duration sent at Connected. Every power mode change restarts
    /// it, and so does each reset reported at Disconnected or Connecting.
    /// </summary>
    private DateTime _connectionResetInitiateTime = DateTime.MinValue;
    private SystemPowerModes _powerMode;
    private readonly IMessagingBus _messagingBus;
    private readonly ISystemEventBus _systemEventBus;
    private readonly IVpnCrashReporter _vpnConnectionLogsProvider;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    /// <summary>
    /// Last connected server, used to detect a move from an exit node to a regular server. It is
    /// null after any Disconnected.
    /// </summary>
    private ServerDescription _previousConnectionDescription;
    /// <summary>
    /// Connection id of the last exit-node status. It is reported when a regular connection
    /// replaces that exit node, then emptied.
    /// </summary>
    private Guid _lastConnectionId;
    private readonly IEventFacade _eventFacade;
    private readonly IConnectionSuccessCounter _connectionSuccessCounter;

    public VpnConnectionAnalyticsHandler(
        IMessagingBus messagingBus,
        ISystemEventBus systemEventBus,
        LorbeRel.Core.Interfaces.Settings.IAppSettingsManager settingsManager,
        ICrashReporting crashReporter,
        CurrentUser currentUser,
        IVpnCrashReporter vpnConnectionLogsProvider,
        IEventFacade eventFacade,
        IConnectionSuccessCounter connectionSuccessCounter)
    {
        _messagingBus = messagingBus;
        _systemEventBus = systemEventBus;
        _settingsManager = settingsManager;
        _crashReporter = crashReporter;
        _currentUser = currentUser;
        _vpnConnectionLogsProvider = vpnConnectionLogsProvider;
        _eventFacade = eventFacade;
        _connectionSuccessCounter = connectionSuccessCounter;
        _powerMode = SystemPowerModes.NormalOperation;
        _systemEventBus.PowerModeChanged += OnSystemEventsOnPowerModeChanged;
    }

    /// <summary>
    /// Stores the power mode so that analytics can be skipped during suspend, and restarts the
    /// reset timer at the moment of the change.
    /// </summary>
    private void OnSystemEventsOnPowerModeChanged(object sender, SystemPowerModes e)
    {
        _powerMode = e;
        _connectionResetInitiateTime = DateTime.UtcNow;
    }

    private void InitializeConnectionData(Guid connectionId)
    {
        // Skips a repeated Connecting for the same id. Moving the intent time forward would
        // shorten the connect duration reported later.
        if (_connectIntentId.Equals(connectionId))
        {
            return;
        }

        _connectIntentId = connectionId;
        _lastConnectionIntentTime = DateTime.UtcNow;
        _connectionInitializationStarted = true;
    }

    private void InitializeDisconnectIntentData(Guid connectionId)
    {
        // Only the first Disconnecting per connection id raises the close flag. The Disconnected
        // branch clears it.
        if (_disconnectIntentId.Equals(connectionId))
        {
            return;
        }

        _disconnectIntentId = connectionId;
        _connectionSessionCloseRequested = true;
    }

    public async Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken token)
    {
        var description = notification.ServerDescription;
        // Exit-node statuses go only to the meshnet analytics and never reach the state switch
        // below. Their id is kept for the switch check.
        if (description.ServerConnectRelatedInfo.IsExitNode)
        {
            _lastConnectionId = notification.ConnectionId;
            SendMeshnetConnectionAnalytics(notification);
            await Task.CompletedTask;
            return;
        }

        // Connecting to a regular server after an exit node was the last connected server ends
        // that meshnet session. A meshnet disconnect success is sent with the stored exit-node id
        // and this notification's duration.
        if (notification.State == VpnState.Connecting && _previousConnectionDescription != null && _previousConnectionDescription.ServerConnectRelatedInfo.IsExitNode && !description.ServerConnectRelatedInfo.IsExitNode)
        {
            _messagingBus.RaiseEvent(new MeshnetDisconnectToDeviceSuccessNotification(_lastConnectionId, notification.VpnConnectionDuration.TotalSecondsRounded()));
            _lastConnectionId = Guid.Empty;
        }

        switch (notification.State)
        {
            case VpnState.Disconnecting:
                InitializeDisconnectIntentData(notification.ConnectionId);
                break;
            case VpnState.Disconnected:
                SendDisconnectedStateAnalytics(description.ServerConnectRelatedInfo.PublicKey, notification);
                // Cleared so that a later Connecting does not compare against a server that is no
                // longer connected.
                _previousConnectionDescription = null;
                break;
            case VpnState.Connected:
                SendConnectedStateAnalytics(description, notification);
                _previousConnectionDescription = description;
                break;
            case VpnState.Connecting:
                InitializeConnectionData(notification.ConnectionId);
                SendConnectingStateAnalytics(description.ServerConnectRelatedInfo.PublicKey, notification);
                break;
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// A reconnect after an error counts as a new connect intent. The id, time and flag are set
    /// directly, without the duplicate check, so the next Connected with this id is reported as a
    /// success.
    /// </summary>
    public async Task Handle(VpnReconnectOnErrorOccurred notification, CancellationToken token)
    {
        _connectIntentId = notification.ConnectionId;
        _lastConnectionIntentTime = DateTime.UtcNow;
        _connectionInitializationStarted = true;

        _log.Info($"Error occurred while connected, reconnecting. Error: {notification.ErrorText}");
        await _messagingBus.RaiseEvent(new VpnReconnectOnErrorConnectionNotification(), notification.ConnectionId);
        await _eventFacade.Publish(new VpnReconnectedOnError(notification.ErrorText), CancellationToken.None);
    }

    /// <summary>
    /// Gathers extra error details, sends a crash report, and then reports either a connecting
    /// failure or a connection drop, depending on the state the error occurred in. Errors in other
    /// states produce only the crash report.
    /// </summary>
    public async Task Handle(VpnManagerErrorOccurred notification, CancellationToken token)
    {
        var description = notification.ServerDescription;
        var settings = _settingsManager.Get();
        var additionalInfo = await _vpnConnectionLogsProvider.GetAdditionalInfo();
        // Each success counter falls back to -1 when it returns null instead of a task.
        additionalInfo.AddRange(new Dictionary<string, object>
        {
            ["Type"] = notification.VpnType,
            ["ServerID"] = description.ServerConnectRelatedInfo.Id,
            ["Log"] = notification.Log,
            ["ErrorMessage"] = notification.ErrorMessage,
            ["Auto connect"] = settings.AutoConnect,
            ["Connection type"] = settings.ConnectionType.ToString(),
            ["Leak fix in progress"] = notification.LeakFixInProgress,
            ["UserType"] = _currentUser.User().GetType().Name,
            ["ValsaliaVersion"] = notification.VPNProviderVersion.IsNullOrEmpty() ? string.Empty : notification.VPNProviderVersion,
            ["Full error"] = notification.InnerError,
            ["Connections count in 3min"] = _connectionSuccessCounter.ReturnSuccessConnectionCountIn3Minutes()?.Result ?? -1,
            ["Meshnet Connections count in 3min"] = _connectionSuccessCounter.ReturnMeshnetSuccessConnectionCountIn3Minutes()?.Result ?? -1,
        });

        // Timeouts are sent as VpnConnectionTimeoutException and other errors as
        // VpnConnectionFailedException. Neither is sent when no crash reporter was injected.
        if (notification.Error == VpnErrorType.Timeout)
        {
            _crashReporter?.SendException(new VpnConnectionTimeoutException(notification.ErrorMessage));
        }
        else
        {
            _crashReporter?.SendException(new VpnConnectionFailedException(notification.ErrorMessage));
        }

        // An error while Connecting is a failed attempt. An error while Connected is a drop and
        // carries the session length.
        if (notification.State == VpnState.Connecting)
        {
            _messagingBus.RaiseEvent(new ConnectingFailureNotification(notification.ErrorMessage, AnalyticsParameters.FormatServerName(description.ServerConnectRelatedInfo.PublicKey), notification.VPNProviderVersion)
                { NotificationError = notification.Error, VpnTechnology = LorbeRel.Core.Vpn.VpnTechnologyExtensions.VpnTechnologyToTechnology(settings.VpnTechnology) }, notification.ConnectionId);
        }
        else if (notification.State == VpnState.Connected)
        {
            _messagingBus.RaiseEvent(new ConnectionDropNotification(notification.VpnConnectionDuration.TotalSecondsRounded(), AnalyticsParameters.FormatServerName(description.ServerConnectRelatedInfo.PublicKey), notification.ErrorMessage, notification.VPNProviderVersion), notification.ConnectionId);
        }
    }

    /// <summary>
    /// A Disconnected with a connected time of zero milliseconds or less is a cancelled meshnet
    /// attempt. A longer one is a disconnect with its length. Connected records the server and
    /// reports success. Other states send nothing.
    /// </summary>
    private void SendMeshnetConnectionAnalytics(VpnConnectionServiceStatusChanged notification)
    {
        switch (notification.State)
        {
            case VpnState.Disconnected:
                _previousConnectionDescription = null;
                if (notification.VpnConnectionDuration.TotalMilisecondsRounded() <= 0)
                {
                    _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceCancelNotification());
                    return;
                }
                _messagingBus.RaiseEvent(new MeshnetDisconnectToDeviceSuccessNotification(notification.VpnConnectionDuration.TotalSecondsRounded()));
                break;
            case VpnState.Connected:
                _previousConnectionDescription = notification.ServerDescription;
                _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceSuccessNotification());
                break;
        }
    }

    /// <summary>
    /// Handle calls InitializeConnectionData first, so the flag is false here only when this id has
    /// already reached Connected. That repeated Connecting is reported as a reset unless the system
    /// is in suspend mode, and in suspend mode nothing is sent.
    /// </summary>
    private void SendConnectingStateAnalytics(string domainName, VpnConnectionServiceStatusChanged notification)
    {
        if (!_connectionInitializationStarted && _powerMode != SystemPowerModes.InSuspendMode)
        {
            SendConnectionResetAnalytics(notification, domainName);
            return;
        }

        if (_connectionInitializationStarted)
        {
            _messagingBus.RaiseEvent(new ConnectingNotification(timeValue: null, server: AnalyticsParameters.FormatServerName(domainName), vpnProviderVersion: notification.VPNProviderVersion), notification.ConnectionId);
        }
    }

    /// <summary>
    /// A requested disconnect after a session of more than zero seconds, outside suspend mode, is a
    /// plain disconnect. A requested disconnect after zero seconds is a cancelled connect, timed
    /// from the intent: a request 12 seconds after the intent sends 12. Everything else is a reset,
    /// including a requested disconnect during suspend.
    /// </summary>
    private void SendDisconnectedStateAnalytics(string domainName, VpnConnectionServiceStatusChanged notification)
    {
        if (notification.VpnConnectionDuration.TotalSecondsRounded() > 0)
        {
            if (_connectionSessionCloseRequested && _powerMode != SystemPowerModes.InSuspendMode)
            {
                _messagingBus.RaiseEvent(new DisconnectedNotification(notification.VpnConnectionDuration.TotalSecondsRounded(), AnalyticsParameters.FormatServerName(domainName), notification.VPNProviderVersion),
                    notification.ConnectionId);

                _connectionSessionCloseRequested = false;
                return;
            }
        }
        else if (_connectionSessionCloseRequested)
        {
            _messagingBus.RaiseEvent(new ConnectingCancelledNotification((DateTime.UtcNow - _lastConnectionIntentTime).TotalSecondsRounded(), AnalyticsParameters.FormatServerName(domainName), notification.VPNProviderVersion),
                notification.ConnectionId);

            _connectionSessionCloseRequested = false;
            return;
        }

        SendConnectionResetAnalytics(notification, domainName);
    }

    /// <summary>
    /// Nothing is sent in suspend mode. A Connected that matches the tracked intent is a success
    /// and ends the intent. Any other Connected is reported both as a success and as a reset.
    /// </summary>
    private void SendConnectedStateAnalytics(ServerDescription description, VpnConnectionServiceStatusChanged notification)
    {
        if (_powerMode != SystemPowerModes.InSuspendMode)
        {
            if (_connectionInitializationStarted && _connectIntentId.Equals(notification.ConnectionId))
            {
                SendConnectionSuccessNotification(description, notification);
                _connectionInitializationStarted = false;
                return;
            }

            SendConnectionSuccessNotification(description, notification);
            SendConnectionResetAnalytics(notification, description.ServerConnectRelatedInfo.PublicKey);
        }
    }

    private void SendConnectionSuccessNotification(ServerDescription description, VpnConnectionServiceStatusChanged notification)
    {
        // The duration covers the time since the last connect intent. A Connected 7 seconds after
        // the intent reports 7.
        _messagingBus.RaiseEvent(new ConnectedSuccessNotification((DateTime.UtcNow - _lastConnectionIntentTime).TotalSecondsRounded(),
                AnalyticsParameters.FormatServerName(description.ServerConnectRelatedInfo.PublicKey),
                description,
                notification.VPNProviderVersion),
            notification.ConnectionId);
    }

    /// <summary>
    /// For Disconnected or Connecting, the reset duration is the session length from the
    /// notification, and the reset timer restarts now. For Connected, it is the time since the
    /// timer last restarted. For example, a reset at Disconnected followed by Connected 5 seconds
    /// later reports 5.
    /// </summary>
    private void SendConnectionResetAnalytics(VpnConnectionServiceStatusChanged notification, string domainName)
    {
        int? resetDuration = null;

        switch (notification.State)
        {
            case VpnState.Disconnected:
            case VpnState.Connecting:
                resetDuration = notification.VpnConnectionDuration.TotalSecondsRounded();
                _connectionResetInitiateTime = DateTime.UtcNow;
                break;
            case VpnState.Connected:
                resetDuration = (DateTime.UtcNow - _connectionResetInitiateTime).TotalSecondsRounded();
                break;
        }

        _messagingBus.RaiseEvent(new ConnectionResetNotification(resetDuration, AnalyticsParameters.FormatServerName(domainName), notification.State.ToString()),
            notification.ConnectionId);
    }

    public void Dispose()
    {
        // Without this, the bus keeps a reference to the handler and goes on calling it after
        // disposal.
        _systemEventBus.PowerModeChanged -= OnSystemEventsOnPowerModeChanged;
    }
}
