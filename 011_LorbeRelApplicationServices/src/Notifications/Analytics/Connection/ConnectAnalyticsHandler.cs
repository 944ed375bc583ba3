/*
 * Turns connection lifecycle notifications into analytics calls for VPN connect attempts,
 * successes, user interrupts, runtime failures, disconnects and aborted pauses, and keeps the
 * analytics client's current connection and retry status up to date. Most handlers look up earlier
 * events of the same session in the event store and fetch the connection context through the query
 * source. From these they derive a funnel string, a duration, a trigger and server info for the
 * analytics client. The attempt, success, cancel and failure handlers run one at a time under a
 * shared async lock and tell the verifier whether each event was handled or reported as malformed.
 * The disconnect, pause and status handlers run without the lock and never touch the verifier.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia;
using FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Enums.Connection.Analytics;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Resiliency;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.EventSourcing.Validation;
using LorbeRel.Shared;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Concurrency;
using ConnectedSuccessNotification = LorbeRel.Core.Models.Notifications.ConnectedSuccessNotification;
using ConnectingCancelledNotification = LorbeRel.Core.Models.Notifications.ConnectingCancelledNotification;
using DisconnectedNotification = LorbeRel.Core.Models.Notifications.DisconnectedNotification;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;
using RetryServerRotationCountChanged = BrareVan.LorbeRel.Vpn.Contracts.Notifications.RetryServerRotationCountChanged;
using SnoozeResumeNotification = LorbeRel.Core.Models.Notifications.Connection.SnoozeResumeNotification;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.Connection.UiConnectionClickNotification;
using AutoConnectOnTrustedWifiDisconnectNotification = LorbeRel.Core.Models.Notifications.Connection.AutoConnectOnTrustedWifiDisconnectNotification;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

/// <summary>
/// Notifications that arrive through IHandleMessage use a Handle overload with the notification
/// alone. The two IEventHandler events use overloads that also take a CancellationToken, which
/// neither of them reads.
/// </summary>
public class ConnectAnalyticsHandler : IHandleMessage<ConnectionAttemptNotification>,
                                       IHandleMessage<ConnectedSuccessNotification>,
                                       IHandleMessage<ConnectingCancelledNotification>,
                                       IHandleMessage<ConnectingFailureNotification>,
                                       IHandleMessage<UiDisconnectIntentNotification>,
                                       IHandleMessage<DisconnectedNotification>,
                                       IHandleMessage<PauseAbortedNotification>,
                                       IEventHandler<VpnConnectionStateChanged>,
                                       IEventHandler<RetryServerRotationCountChanged>
{
    private readonly IEventStoreRepository _eventStoreRepository;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    /// <summary>
    /// Tracks analytics delivery per session. A handler records when an event was triggered or
    /// handled, or reports it as malformed with an exception saying which prerequisite was missing.
    /// </summary>
    private readonly IConnectionAnalyticsVerifier _connectionAnalyticsVerifier;
    /// <summary>
    /// Source of the ConnectionContextResponse, which carries the retry cycle, the retry sequence,
    /// the recommendation id and the first-after-success flag that drive emission and funnels.
    /// </summary>
    private readonly IQuerySource _queries;
    private readonly ILogger<ConnectAnalyticsHandler> _logger;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    /// <summary>
    /// Shared by the attempt, success, cancel and failure handlers, so that each one's store reads,
    /// analytics call and verifier record finish before the next of them starts. The disconnect,
    /// pause and status handlers never take it.
    /// </summary>
    private readonly AsyncLock _connectEventsLock = new AsyncLock();

    public ConnectAnalyticsHandler(
        IEventStoreRepository eventStoreRepository,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IConnectionAnalyticsVerifier connectionAnalyticsVerifier,
        IQuerySource queries,
        IEventValidator eventValidator,
        IServiceHealthChecker serviceHealthChecker,
        ILogger<ConnectAnalyticsHandler> logger)
    {
        _eventStoreRepository = eventStoreRepository;
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _connectionAnalyticsVerifier = connectionAnalyticsVerifier;
        _queries = queries;
        _serviceHealthChecker = serviceHealthChecker;
        _logger = logger;
        // Registers ConnectingFailureNotification with the validator during construction.
        // Registration only happens when this handler is created.
        eventValidator.AddValidType<ConnectingFailureNotification>();
    }

    public async Task Handle(ConnectionAttemptNotification connectionAttemptNotification)
    {
        // The releaser is disposed when the method exits, on every return path and on exceptions,
        // and that disposal frees the lock for the other connect handlers.
        using var connectEventsLockReleaser = await _connectEventsLock.LockAsync().ConfigureAwait(false);

        // Recorded before any check, so a session whose attempt is later dropped or reported
        // malformed still shows up as triggered.
        _connectionAnalyticsVerifier.RecordAttemptTriggered(connectionAttemptNotification.SessionId);

        var connectionContext = await GetConnectionContextOrReportMalformed(connectionAttemptNotification.SessionId)
            .ConfigureAwait(false);
        // The helper has already reported the malformed session, so the handler stops without
        // recording that the attempt was handled.
        if (connectionContext is null)
        {
            return;
        }

        // A skipped attempt still counts as handled. Only a missing context or missing event state
        // leaves the session without a handled record.
        if (!ShouldEmitAttemptEvent(connectionContext, connectionAttemptNotification.ServerInfo.Protocol))
        {
            _connectionAnalyticsVerifier.RecordAttemptHandled(connectionAttemptNotification.SessionId);
            return;
        }

        // Requires the service to be READY and a UI click for the session, and mutates the
        // attempt's ServerInfo.ConnectionTrigger as a side effect.
        var connectionEventState = await GetConnectionEventStateOrReportMalformed(
                connectionAttemptNotification,
                connectionContext)
            .ConfigureAwait(false);
        
        if (connectionEventState is null)
        {
            return;
        }

        // The snooze resume is read again here because the event state keeps only the finished
        // funnel, not the notification.
        var snoozeResumeNotification =
            await _eventStoreRepository.Get<SnoozeResumeNotification>(connectionAttemptNotification.SessionId)
                .ConfigureAwait(false);

        // A resumed snooze replaces the retry funnel with the pause form. For example, a 15-minute
        // initial pause becomes "pause:15".
        var funnel = snoozeResumeNotification is not null
            ? BuildPauseConnectionFunnel(snoozeResumeNotification.PauseInitialDuration)
            : connectionEventState.Funnel;

        // The picker code is converted with a plain cast from the notification's value to
        // ServerPickerExceptionCode, so the two enums must share numeric values.
        _bridaLiaAnalytics.ConnectToVpnAttempt(
            funnel,
            connectionEventState.ConnectionDuration,
            connectionEventState.EventTrigger,
            connectionEventState.ServerInfo,
            (ServerPickerExceptionCode)connectionAttemptNotification.ServerPickerExceptionCode,
            connectionEventState.RecommendationId);

        _connectionAnalyticsVerifier.RecordAttemptHandled(connectionAttemptNotification.SessionId);
    }

    public async Task Handle(ConnectedSuccessNotification connectedSuccessNotification)
    {
        using var connectEventsLockReleaser = await _connectEventsLock.LockAsync().ConfigureAwait(false);

        // All four lookups run before any check, so their order does not change the outcome.
        var connectionAttemptEvent = await _eventStoreRepository
            .Get<ConnectionAttemptNotification>(connectedSuccessNotification.SessionId)
            .ConfigureAwait(false);

        var snoozeResumeNotification = await _eventStoreRepository
            .Get<SnoozeResumeNotification>(connectedSuccessNotification.SessionId)
            .ConfigureAwait(false);

        var connectingCancelledNotification = await _eventStoreRepository
            .Get<ConnectingCancelledNotification>(connectedSuccessNotification.SessionId)
            .ConfigureAwait(false);

        var connectionFlowInit = await _eventStoreRepository
            .GetConnectionFlow<ConnectionFlowAttemptNotification>(connectedSuccessNotification.ConnectionSessionId)
            .ConfigureAwait(false);

        // A cancelled session never gets a success event, and the verifier is neither told it was
        // handled nor given a malformed report.
        if (connectingCancelledNotification is not null)
        {
            _logger.LogWarning("Connection {ConnectionId} was cancelled, success event not sent", connectedSuccessNotification.SessionId);
            return;
        }

        // Either an attempt or a snooze resume is enough. A snooze-resumed connection may have no
        // attempt event of its own.
        if (connectionAttemptEvent is null && snoozeResumeNotification is null)
        {
            _connectionAnalyticsVerifier.ReportMalformedAnalytics(connectedSuccessNotification.SessionId,
                new ConnectionAnalyticsNotSentException(
                        "Connection success event not sent, attempt and snooze resume are missing")
                    .StampStackTrace());
            return;
        }

        // The duration is measured from the connection flow start when one exists, otherwise from
        // the attempt, otherwise it is 0. Subtracting from a null timestamp yields a null
        // TimeSpan, which passes the `??` chain on. For example, a success at 12.4 s after a flow
        // start gives 12400, and with no flow start and no attempt (snooze only) it gives 0.
        var duration = (connectedSuccessNotification.Timestamp - connectionFlowInit?.Timestamp)?.TotalMilisecondsRounded()
            ?? (connectedSuccessNotification.Timestamp - connectionAttemptEvent?.Timestamp)?.TotalMilisecondsRounded()
            ?? 0;

        // The connection trigger is worked out from whichever of the attempt and the snooze resume
        // is present, and it is passed into the server info lookup.
        var serverInfo = ConnectAnalyticsEventHelper.GetServerInfo(
            connectedSuccessNotification,
            connectionAttemptEvent,
            ConnectAnalyticsEventHelper.GetConnectionTrigger(connectionAttemptEvent, snoozeResumeNotification));

        // The context is fetched after the duration and server info are built. A missing context
        // still ends the handler before anything is sent.
        var connectionContext = await GetConnectionContextOrReportMalformed(connectedSuccessNotification.SessionId)
            .ConfigureAwait(false);
        if (connectionContext is null)
        {
            return;
        }

        // The success event uses the full funnel with time-to-connect components, while the
        // attempt event uses the funnel without them.
        _bridaLiaAnalytics.ConnectToVpnSuccess(
            BuildConnectionFunnel(connectionContext),
            duration,
            ConnectAnalyticsEventHelper.GetEventTrigger(connectionAttemptEvent, snoozeResumeNotification),
            serverInfo,
            connectionContext.RecommendationCorrelationId);

        _connectionAnalyticsVerifier.RecordSuccessHandled(connectedSuccessNotification.SessionId);
    }

    public async Task Handle(ConnectingCancelledNotification connectingCancelledNotification)
    {
        using var connectEventsLockReleaser = await _connectEventsLock.LockAsync().ConfigureAwait(false);

        // If a failure is already stored for the session, the cancel produces no user-interrupt
        // event and no verifier record, so the session is not reported both ways.
        if (await _eventStoreRepository
                .Get<ConnectingFailureNotification>(connectingCancelledNotification.SessionId)
                .ConfigureAwait(false) is not null)
        {
            return;
        }

        var connectionAttemptNotification = await _eventStoreRepository
            .Get<ConnectionAttemptNotification>(connectingCancelledNotification.SessionId)
            .ConfigureAwait(false);

        if (connectionAttemptNotification is null)
        {
            _connectionAnalyticsVerifier.ReportMalformedAnalytics(connectingCancelledNotification.SessionId,
                new ConnectionAnalyticsNotSentException(
                        "Connection cancel event not sent, attempt is missing")
                    .StampStackTrace());
            return;
        }

        // This sets the trigger on the stored attempt's ServerInfo before it is mapped below, so
        // the mapped server info carries it. No snooze resume is considered for cancels.
        connectionAttemptNotification.ServerInfo.ConnectionTrigger =
            ConnectAnalyticsEventHelper.GetConnectionTrigger(connectionAttemptNotification, null);

        var connectionContext = await
            GetConnectionContextOrReportMalformed(connectingCancelledNotification.SessionId)
                .ConfigureAwait(false);
        if (connectionContext is null)
        {
            return;
        }

        // The trigger is always USER, and the duration is the time from the attempt to the cancel
        // notification.
        _bridaLiaAnalytics.ConnectToVpnUserInterrupt(
            BuildConnectionFunnel(connectionContext),
            (connectingCancelledNotification.Timestamp - connectionAttemptNotification.Timestamp)
            .TotalMilisecondsRounded(),
            EventTrigger.USER,
            NotificationTypeMapper.Map(connectionAttemptNotification.ServerInfo),
            connectionContext.RecommendationCorrelationId);

        _connectionAnalyticsVerifier.RecordUserFailureHandled(connectingCancelledNotification.SessionId);
    }

    public async Task Handle(ConnectingFailureNotification connectingFailureNotification)
    {
        using var connectEventsLockReleaser = await _connectEventsLock.LockAsync().ConfigureAwait(false);

        var connectionContext = await GetConnectionContextOrReportMalformed(connectingFailureNotification.SessionId)
            .ConfigureAwait(false);
        
        // Stops here when the helper has already reported the missing or failed context lookup.
        if (connectionContext is null)
        {
            return;
        }
        
        // Failure events are emitted only for retry cycles 0 and 1. Later cycles are marked
        // handled without sending anything.
        if (!ShouldEmitFailureEvent(connectionContext))
        {
            _connectionAnalyticsVerifier.RecordRuntimeFailureHandled(connectingFailureNotification.SessionId);
            return;
        }

        var connectionEventState = await GetConnectionEventStateOrReportMalformed(
                connectingFailureNotification,
                connectionContext)
            .ConfigureAwait(false);

        if (connectionEventState is null)
        {
            return;
        }

        // The technology decides which exception code mapper is used: OPENVPN uses the OpenVPN
        // codes, and VALSALIA and CALRORIO share the Telio codes.
        switch (connectingFailureNotification.VpnTechnology)
        {
            case Technology.OPENVPN:
                SendOpenVpnQualityOfServiceEvents(connectingFailureNotification, connectionEventState);
                break;

            case Technology.VALSALIA:
            case Technology.CALRORIO:
                SendTelioAndWhisperQualityOfServiceEvents(connectingFailureNotification, connectionEventState);
                break;

            // An unknown technology is logged as an error report and no analytics event is sent,
            // yet the session is still recorded as handled below.
            default:
                var errorMessage = $"Failed to map connection failure error to any known analytics codes. " +
                                   $"Not classified error technology: [{connectingFailureNotification.VpnTechnology}]";
                _logger.LogErrorReport(new AnalyticsErrorCodesMapException(errorMessage).StampStackTrace(), "{Message}", errorMessage);
                break;
        }

        _connectionAnalyticsVerifier.RecordRuntimeFailureHandled(connectingFailureNotification.SessionId);
    }

    /// <summary>
    /// Runs without the connect lock and without the verifier, so a missing server info only ends
    /// the handler silently.
    /// </summary>
    public async Task Handle(UiDisconnectIntentNotification uiDisconnectIntentNotification)
    {
        var connectionAttemptNotification = await _eventStoreRepository
            .Get<ConnectionAttemptNotification>(uiDisconnectIntentNotification.SessionId)
            .ConfigureAwait(false);

        var connectionServerInfoUpdateNotification = await _eventStoreRepository
            .Get<ConnectionServerInfoUpdateNotification>(uiDisconnectIntentNotification.SessionId)
            .ConfigureAwait(false);

        ServerInfo? serverInfo;
        // Server info from the attempt takes precedence here, and the server info update is the
        // fallback.
        if (connectionAttemptNotification is not null)
        {
            serverInfo = NotificationTypeMapper.Map(connectionAttemptNotification.ServerInfo);
        }
        else if (connectionServerInfoUpdateNotification is not null)
        {
            serverInfo = connectionServerInfoUpdateNotification.ServerInfo;
        }
        else
        {
            return;
        }

        // This uses the plain context query, not the reporting variant, so a failed query
        // exception leaves this handler. An empty context is not checked.
        var connectionContext = await GetConnectionContext(uiDisconnectIntentNotification.SessionId)
            .ConfigureAwait(false);

        // A Telio adapter failure turns the disconnect intent into an AUTO-triggered event, and
        // otherwise the trigger is USER.
        _bridaLiaAnalytics.DisconnectToVpnAttempt(
            uiDisconnectIntentNotification.DurationInMilliseconds(),
            uiDisconnectIntentNotification.TelioAdapterFailure ? EventTrigger.AUTO : EventTrigger.USER,
            serverInfo,
            connectionContext.RecommendationCorrelationId);
    }

    public async Task Handle(DisconnectedNotification disconnectedNotification)
    {
        var connectionAttemptEvent = await _eventStoreRepository
            .Get<ConnectionAttemptNotification>(disconnectedNotification.SessionId)
            .ConfigureAwait(false);

        var connectionServerInfoUpdateEvent = await _eventStoreRepository
            .Get<ConnectionServerInfoUpdateNotification>(disconnectedNotification.SessionId)
            .ConfigureAwait(false);

        var disconnectIntent = await
            _eventStoreRepository
                .Get<UiDisconnectIntentNotification>(disconnectedNotification.SessionId)
                .ConfigureAwait(false);

        var autoConnectOnTrustedWifiDisconnect = await
            _eventStoreRepository
                .Get<AutoConnectOnTrustedWifiDisconnectNotification>(disconnectedNotification.SessionId)
                .ConfigureAwait(false);

        var pauseNotification = await _eventStoreRepository.Get<ConnectionPauseNotification>(disconnectedNotification.SessionId).ConfigureAwait(false);

        // A missing connection time on the disconnect notification is reported as 0.
        var connectionDuration = disconnectedNotification.TimeValue ?? 0;

        if (connectionServerInfoUpdateEvent is null && connectionAttemptEvent is null)
        {
            _logger.LogWarning("Could not retrieve server information for disconnect analytics");
            return;
        }

        // The precedence is the reverse of the disconnect intent handler. When both events exist,
        // the server info update overwrites the mapped attempt info.
        ServerInfo? serverInfo = null;

        if (connectionAttemptEvent is not null)
        {
            serverInfo = NotificationTypeMapper.Map(connectionAttemptEvent.ServerInfo);
        }

        if (connectionServerInfoUpdateEvent is not null)
        {
            serverInfo = connectionServerInfoUpdateEvent.ServerInfo;
        }

        // Guards the case where the mapping or the update event yielded no server info.
        if (serverInfo is null)
        {
            return;
        }

        var connectionContext = await GetConnectionContext(disconnectedNotification.SessionId)
            .ConfigureAwait(false);

        // Disconnect reasons are checked in order: a UI intent first, then a trusted Wi-Fi
        // auto-connect disconnect, and otherwise an automatic disconnect. Only the first one that
        // matches is reported.
        if (disconnectIntent is not null)
        {
            var initialPauseDuration = string.Empty;
            // For a paused session the pause funnel is sent and the chosen ServerInfo instance is
            // changed in place to the UPDATED trigger.
            if (pauseNotification is not null)
            {
                initialPauseDuration = BuildPauseConnectionFunnel(pauseNotification.InitialDuration);
                serverInfo.ConnectionTrigger = ConnectionTrigger.UPDATED;
            }

            // The event duration is measured from the intent to the disconnect, while
            // connectionDuration is the disconnect's own TimeValue.
            _bridaLiaAnalytics.DisconnectToVpnSuccess(
                disconnectedNotification.DurationToEventInMilliseconds(disconnectIntent),
                connectionDuration,
                EventTrigger.USER,
                serverInfo,
                initialPauseDuration,
                connectionContext.RecommendationCorrelationId);
        }
        else if (autoConnectOnTrustedWifiDisconnect is not null)
        {
            // A trusted Wi-Fi disconnect is still reported with the USER trigger, timed from that
            // notification, with an empty pause funnel.
            _bridaLiaAnalytics.DisconnectToVpnSuccess(
                disconnectedNotification.DurationToEventInMilliseconds(autoConnectOnTrustedWifiDisconnect),
                connectionDuration,
                EventTrigger.USER,
                serverInfo,
                string.Empty,
                connectionContext.RecommendationCorrelationId);
        }
        else
        {
            // With no recorded cause, the duration comes from the disconnect notification alone
            // and the trigger is AUTO.
            _bridaLiaAnalytics.DisconnectToVpnSuccess(
                disconnectedNotification.DurationInMilliseconds(),
                connectionDuration,
                EventTrigger.AUTO,
                serverInfo,
                string.Empty,
                connectionContext.RecommendationCorrelationId);
        }

        // Runs after whichever disconnect event was sent, but not on the early returns above,
        // where no server info was found.
        _bridaLiaAnalytics.ClearCurrentServerContext();
    }

    public Task Handle(RetryServerRotationCountChanged notification, CancellationToken ct)
    {
        _logger.LogDebug(
            "Retry protocol sets context_application_config_userPreferences_protocol_meta to {Count}",
            notification.Count);

        // The returned task is passed to SafeIgnore with the logger instead of being awaited, so
        // this handler completes synchronously.
        _bridaLiaAnalytics.SetCurrentRetryServerStatus(notification.Count).SafeIgnore(_logger);

        return Task.CompletedTask;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
    {
        // An exit-node server counts as not connected. A null ActiveServer also counts as not
        // connected, because `null == false` is false.
        var isConnected = notification.State.State == VpnState.Connected &&
                          notification.State.ActiveServer?.ServerConnectRelatedInfo.IsExitNode == false;

        // The active server is passed only when connected, so every other state sends null.
        await _bridaLiaAnalytics.SetCurrentStatus(
            isConnected,
            isConnected ? notification.State.ActiveServer : null);
    }

    public async Task Handle(PauseAbortedNotification pauseAbortedNotification)
    {
        var connectionAttempt = await _eventStoreRepository
            .Get<ConnectionAttemptNotification>(pauseAbortedNotification.SessionId)
            .ConfigureAwait(false);

        var disconnectedNotification = await _eventStoreRepository.Get<DisconnectedNotification>(pauseAbortedNotification.SessionId).ConfigureAwait(false);

        // The server info falls back to the empty placeholder when no attempt exists or the
        // mapping returns null. The connection time is taken from a stored disconnect
        // notification, or 0.
        _bridaLiaAnalytics.PauseToVpnUserInterrupt(pauseAbortedNotification.DurationInMilliseconds(),
            (connectionAttempt is not null ? NotificationTypeMapper.Map(connectionAttempt.ServerInfo) : null) ?? CreateEmptyServerInfo(),
            EventTrigger.USER,
            disconnectedNotification?.TimeValue ?? 0,
            BuildPauseConnectionFunnel(pauseAbortedNotification.InitialDuration));
    }

    private static string GetCodeMapErrorMessage(VpnErrorType vpnErrorType, string vpnConnectionErrorCodeEnumName)
    {
        // Produces, for example, "Failed to map VPN connection error [X] to known analytics
        // TelioExceptionCode codes" when given the enum name through nameof.
        return $"Failed to map VPN connection error [{vpnErrorType}] to known analytics {vpnConnectionErrorCodeEnumName} codes";
    }

    private static string BuildPauseConnectionFunnel(in TimeSpan initialPauseDuration)
    {
        // TotalMinutes is a double formatted with the current culture. For example, 30 minutes
        // gives "pause:30", and 90 seconds gives "pause:1.5", or "pause:1,5" where the decimal
        // separator is a comma.
        return $"pause:{initialPauseDuration.TotalMinutes}";
    }

    private static bool ShouldEmitAttemptEvent(
        ConnectionContextResponse connectionContext,
        Protocol usedProtocol)
    {
        // Cycles 0 and 1 always emit. Cycle 2 emits only for the first protocol of the sequence.
        // From cycle 3 on, only the first connection after a success emits. For example, cycle 2
        // on the second protocol with IsFirstConnectionAfterSuccess false is skipped.
        if (connectionContext.RetryCycle <= 1)
        {
            return true;
        }

        if (IsFirstProtocolInRetryCycle(connectionContext, usedProtocol) && connectionContext.RetryCycle == 2)
        {
            return true;
        }

        return connectionContext.IsFirstConnectionAfterSuccess;
    }

    private static bool ShouldEmitFailureEvent(ConnectionContextResponse connectionContext)
    {
        // Stricter than the attempt rule: there is no exception for cycle 2 or for the first
        // connection after a success.
        return connectionContext.RetryCycle <= 1;
    }

    private static bool IsFirstProtocolInRetryCycle(ConnectionContextResponse connectionContext, Protocol usedProtocol)
    {
        // An empty or single-entry retry sequence means any protocol counts as first.
        if (connectionContext.RetrySequence.Length <= 1)
        {
            return true;
        }

        // Only entry 0 is compared. An unmapped VpnProtocol becomes UNDEFINED, so it matches only
        // a used protocol that is also UNDEFINED.
        return MapToServerInfoProtocol(connectionContext.RetrySequence[0]) == usedProtocol;
    }

    private static Protocol MapToServerInfoProtocol(VpnProtocol protocol)
    {
        // Several transport variants collapse into one protocol, for example CALRORIO_TCP to
        // CALRORIO and OPENVPN_DNAT to OPENVPN, while the two explicit OpenVPN transports keep
        // their own values.
        return protocol switch
        {
            VpnProtocol.WIREGUARD_UDP => Protocol.WIREGUARD,
            VpnProtocol.CALRORIO or VpnProtocol.CALRORIO_TCP => Protocol.CALRORIO,
            VpnProtocol.OPENVPN_TCP => Protocol.OPENVPN_TCP,
            VpnProtocol.OPENVPN_UDP => Protocol.OPENVPN_UDP,
            VpnProtocol.OPENVPN or VpnProtocol.OPENVPN_DNAT => Protocol.OPENVPN,
            _ => Protocol.UNDEFINED,
        };
    }

    /// <summary>
    /// A placeholder with every field empty or UNDEFINED; the group goes by name, and the
    /// analytics SDK's ServerInfo has no server type.
    /// </summary>
    private static ServerInfo CreateEmptyServerInfo()
    {
        return new ServerInfo(
            string.Empty, string.Empty, string.Empty, ServerGroup.Undefined.ToString(),
            string.Empty, Protocol.UNDEFINED, ServerListSource.UNDEFINED,
            ServerSelectionRule.UNDEFINED, Technology.UNDEFINED,
            ConnectionTrigger.UNDEFINED);
    }

    private string BuildConnectionFunnel(ConnectionContextResponse connectionContext)
    {
        try
        {
            // The time components are joined with commas and placed between the retry sequence and
            // the retry cycle. For example, with sequence "s", times "t1" and "t2", and cycle "c",
            // the result is "s,t1,t2,c". With an empty sequence it is "t1,t2,c".
            var timeToConnectComponents = ConnectAnalyticsEventHelper.GetConnectionTimeToConnectComponents(connectionContext);
            var timeToConnectString = string.Join(",", timeToConnectComponents);
            var retrySequenceString = ConnectAnalyticsEventHelper.BuildRetrySequence(connectionContext.RetrySequence);
            var retryCycleString = ConnectAnalyticsEventHelper.BuildRetryCycle(connectionContext);
            return retrySequenceString.IsNullOrEmpty()
                ? timeToConnectString + "," + retryCycleString
                : $"{retrySequenceString},{timeToConnectString},{retryCycleString}";
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Unable to build connection funnel string");
            return string.Empty;
        }
    }

    private string BuildConnectionFunnelWithNoTimeToConnect(ConnectionContextResponse connectionContext)
    {
        try
        {
            var retrySequenceString = ConnectAnalyticsEventHelper.BuildRetrySequence(connectionContext.RetrySequence);
            var retryCycleString = ConnectAnalyticsEventHelper.BuildRetryCycle(connectionContext);
            // The same layout without time components: "s,c", or just "c" when the sequence is
            // empty.
            return retrySequenceString.IsNullOrEmpty()
                ? retryCycleString
                : retrySequenceString + "," + retryCycleString;
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Unable to build connection funnel string for connection attempt");
            return string.Empty;
        }
    }

    private async Task<ConnectionContextResponse> GetConnectionContext(Guid connectionId)
    {
        // The error mapper wraps the query error's last exception in
        // ConnectionContextQueryException, which is the only type the reporting variant below
        // catches. The query cannot be cancelled.
        return await _queries.Query<ConnectionContextRequest, ConnectionContextResponse>(
                new ConnectionContextRequest { ConnectionId = connectionId },
                error => new ConnectionContextQueryException(error.LastException), CancellationToken.None)
            .ConfigureAwait(false);
    }

    private async Task<ConnectionContextResponse?> GetConnectionContextOrReportMalformed(Guid connectionId)
    {
        try
        {
            var connectionContext = await GetConnectionContext(connectionId).ConfigureAwait(false);
            // A context whose Id is Guid.Empty is treated as missing and reported as malformed.
            if (connectionContext.Id == Guid.Empty)
            {
                _connectionAnalyticsVerifier.ReportMalformedAnalytics(connectionId,
                    new ConnectionAnalyticsNotSentException(
                            "Connection event not sent, connection context is missing")
                        .StampStackTrace());
                return null;
            }

            return connectionContext;
        }
        catch (ConnectionContextQueryException exception)
        {
            _connectionAnalyticsVerifier.ReportMalformedAnalytics(connectionId, exception);
            return null;
        }
    }

    private async Task<ConnectionEventState?> GetConnectionEventStateOrReportMalformed(
        ConnectionAttemptNotification connectionAttemptNotification,
        ConnectionContextResponse connectionContext)
    {
        var serviceStatus = await _serviceHealthChecker.GetServiceStatus()
            .ConfigureAwait(false);

        // Any status other than READY drops the attempt as malformed before the store is read.
        if (serviceStatus != ServiceStatus.READY)
        {
            _connectionAnalyticsVerifier.ReportMalformedAnalytics(connectionAttemptNotification.SessionId,
                new ConnectionAnalyticsNotSentException(
                        "Connection attempt event not sent, service is not ready")
                    .StampStackTrace());
            return null;
        }

        var uiClickNotification = await _eventStoreRepository
            .Get<UiConnectionClickNotification>(connectionAttemptNotification.SessionId)
            .ConfigureAwait(false);

        var snoozeResumeNotification = await _eventStoreRepository
            .Get<SnoozeResumeNotification>(connectionAttemptNotification.SessionId)
            .ConfigureAwait(false);

        // The snooze resume was fetched before this check, but a missing UI click stops the
        // attempt regardless of the snooze.
        if (uiClickNotification is null)
        {
            _connectionAnalyticsVerifier.ReportMalformedAnalytics(connectionAttemptNotification.SessionId,
                new ConnectionAnalyticsNotSentException(
                        "Connection attempt event not sent, connection click is missing")
                    .StampStackTrace());
            return null;
        }

        // The retry flag is true only for the speed-test protocol change, switch-pressed and
        // resume-connection intents. It is set before the trigger and funnel are built, and it is
        // set even though the caller may replace the funnel.
        _bridaLiaAnalytics.SetProtocolRetryMeta(
            connectionAttemptNotification.IntentTrigger is ConnectionIntentTrigger.PROTOCOL_CHANGE_FROM_SPEED_TEST
                or ConnectionIntentTrigger.SWITCH_PRESSED
                or ConnectionIntentTrigger.RESUME_CONNECTION,
            uiClickNotification.ProtocolServerCount);

        // Must run before the Map call below, because the mapped ServerInfo picks up the trigger
        // set here on the attempt's own ServerInfo.
        connectionAttemptNotification.ServerInfo.ConnectionTrigger =
            ConnectAnalyticsEventHelper.GetConnectionTrigger(connectionAttemptNotification, snoozeResumeNotification);

        // The attempt event's duration runs from the user's click intent to the attempt timestamp.
        var connectionDuration =
            (connectionAttemptNotification.Timestamp - uiClickNotification.IntentTime)
            .TotalMilisecondsRounded();

        var connectionEventState = new ConnectionEventState
        {
            Funnel = BuildConnectionFunnelWithNoTimeToConnect(connectionContext),
            ConnectionDuration = connectionDuration,
            EventTrigger = ConnectAnalyticsEventHelper.GetEventTrigger(connectionAttemptNotification, snoozeResumeNotification),
            ServerInfo = NotificationTypeMapper.Map(connectionAttemptNotification.ServerInfo),
            RecommendationId = connectionContext.RecommendationCorrelationId,
        };
        return connectionEventState;
    }

    /// <summary>
    /// Failure-side variant. It needs only a stored attempt and does not check service health or
    /// the UI click.
    /// </summary>
    private async Task<ConnectionEventState?> GetConnectionEventStateOrReportMalformed(
        Event connectingFailureNotification,
        ConnectionContextResponse connectionContext)
    {
        var connectionAttemptNotification = await _eventStoreRepository
            .Get<ConnectionAttemptNotification>(connectingFailureNotification.SessionId)
            .ConfigureAwait(false);

        var connectionInitiatedNotification = await _eventStoreRepository
            .GetConnectionFlow<ConnectionFlowInitiated>(connectingFailureNotification.ConnectionSessionId)
            .ConfigureAwait(false);

        if (connectionAttemptNotification is null)
        {
            _connectionAnalyticsVerifier.ReportMalformedAnalytics(
                connectingFailureNotification.SessionId,
                new ConnectionAnalyticsNotSentException(
                        "Connection failure event not sent, attempt is missing")
                    .StampStackTrace());
            return null;
        }

        // Timed from the connection flow's intent time when that event exists, otherwise from the
        // attempt. For example, a failure 8 s after the intent is reported as 8000.
        var connectionDuration =
            (connectingFailureNotification.Timestamp - (
                connectionInitiatedNotification?.ConnectionIntentTime ??
                connectionAttemptNotification.Timestamp))
            .TotalMilisecondsRounded();

        connectionAttemptNotification.ServerInfo.ConnectionTrigger =
            ConnectAnalyticsEventHelper.GetConnectionTrigger(connectionAttemptNotification, null);

        var connectionEventState = new ConnectionEventState
        {
            Funnel = BuildConnectionFunnel(connectionContext),
            ConnectionDuration = connectionDuration,
            EventTrigger = ConnectAnalyticsEventHelper.GetEventTrigger(connectionAttemptNotification, null),
            ServerInfo = NotificationTypeMapper.Map(connectionAttemptNotification.ServerInfo),
            RecommendationId = connectionContext.RecommendationCorrelationId,
        };
        return connectionEventState;
    }

    private void SendTelioAndWhisperQualityOfServiceEvents(
        ConnectingFailureNotification connectingFailureNotification,
        ConnectionEventState connectionEventState)
    {
        var telioExceptionCode = AnalyticsExceptionCodeMapper
            .MapToTelioCode(connectingFailureNotification.NotificationError);

        // An unmapped error is logged, yet the event is still sent below with the UNDEFINED code.
        if (telioExceptionCode == TelioExceptionCode.UNDEFINED)
        {
            var errorMessage = GetCodeMapErrorMessage(
                connectingFailureNotification.NotificationError, nameof(TelioExceptionCode));

            _logger.LogErrorReport(
                new AnalyticsErrorCodesMapException(errorMessage, connectingFailureNotification.ErrorMessage)
                    .StampStackTrace(),
                "{Message}: {ErrorMessage}",
                errorMessage,
                connectingFailureNotification.ErrorMessage);
        }

        _bridaLiaAnalytics.ConnectToVpnRuntimeException(
            connectionEventState.Funnel,
            connectionEventState.ConnectionDuration,
            connectionEventState.EventTrigger,
            connectionEventState.ServerInfo,
            telioExceptionCode,
            connectionEventState.RecommendationId);
    }

    private void SendOpenVpnQualityOfServiceEvents(
        ConnectingFailureNotification connectingFailureNotification,
        ConnectionEventState connectionEventState)
    {
        var openVpnExceptionCode = AnalyticsExceptionCodeMapper
            .MapToOpenVpnCode(connectingFailureNotification.NotificationError);

        // As with the Telio path, an UNDEFINED OpenVPN code is logged and still sent.
        if (openVpnExceptionCode == OpenVpnExceptionCode.UNDEFINED)
        {
            var errorMessage = GetCodeMapErrorMessage(
                connectingFailureNotification.NotificationError, nameof(OpenVpnExceptionCode));

            _logger.LogErrorReport(
                new AnalyticsErrorCodesMapException(errorMessage, connectingFailureNotification.ErrorMessage)
                    .StampStackTrace(),
                "{Message}: {ErrorMessage}",
                errorMessage,
                connectingFailureNotification.ErrorMessage);
        }

        _bridaLiaAnalytics.ConnectToVpnRuntimeException(
            connectionEventState.Funnel,
            connectionEventState.ConnectionDuration,
            connectionEventState.EventTrigger,
            connectionEventState.ServerInfo,
            openVpnExceptionCode,
            connectionEventState.RecommendationId);
    }

    /// <summary>
    /// Carries the five values the attempt and failure paths compute, from the state builders to
    /// the analytics calls. All properties are required and init-only.
    /// </summary>
    private class ConnectionEventState
    {
        public required string Funnel { get; init; }
        public required int ConnectionDuration { get; init; }
        public required EventTrigger EventTrigger { get; init; }
        public required ServerInfo ServerInfo { get; init; }
        public required Guid RecommendationId { get; init; }
    }
}
