/*
 * Turns connection lifecycle notifications (UI clicks, snooze, connect attempt, success, cancel,
 * failure, disconnect intent, disconnect) into analytics calls on the BridaLia client. Each
 * handler runs its body through the base class's Handle or HandleAsync wrapper, then looks up
 * earlier notifications for the same session in the event store. From those it works out the
 * trigger (manual or auto), durations and server info. The event store is the only state the
 * handlers share, so later events such as success or disconnect can only be described fully when
 * the earlier ones for that session were stored. Paired counters on ConnectionAnalyticsLogger
 * record both entry into a handler and a completed report.
 */
using System;
using System.Threading.Tasks;
using FendaTo.BridaLia;
using FendaTo.BridaLia.Enums;
using MediatR;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Liberation;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ConnectedSuccessNotification = LorbeRel.Core.Models.Notifications.ConnectedSuccessNotification;
using ConnectingCancelledNotification = LorbeRel.Core.Models.Notifications.ConnectingCancelledNotification;
using DisconnectedNotification = LorbeRel.Core.Models.Notifications.DisconnectedNotification;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;
using SnoozeResumeNotification = LorbeRel.Core.Models.Notifications.SnoozeResumeNotification;
using AutoConnectOnTrustedWifiDisconnectNotification = LorbeRel.Core.Models.Notifications.AutoConnectOnTrustedWifiDisconnectNotification;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    /// <summary>
    /// Takes part in two dispatch schemes: IHandleMessage for the app's own notifications, and
    /// IEventHandler plus the MediatR INotificationHandler for UiConnectionClicked.
    /// </summary>
    public class ConnectAnalyticsHandler : BaseAnalyticsHandler, IHandleMessage<ConnectionAttemptNotification>, IHandleMessage<ConnectedSuccessNotification>, IHandleMessage<ConnectingCancelledNotification>, IHandleMessage<ConnectingFailureNotification>, IHandleMessage<UiDisconnectIntentNotification>, IHandleMessage<DisconnectedNotification>, IEventHandler<UiConnectionClicked>, INotificationHandler<UiConnectionClicked>, IHandleMessage<UiSnoozePressedNotification>
    {
        /// <summary>
        /// Source of earlier notifications, looked up by type and mostly by session id; the
        /// handlers treat a null result as not recorded.
        /// </summary>
        private readonly IEventStoreRepository _eventStoreRepository;
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        /// <summary>
        /// Counters come in pairs: the "...Handle" counter is bumped on entry and the plain one
        /// only after the analytics call, so the gap between them counts runs that returned early
        /// or threw.
        /// </summary>
        private readonly ConnectionAnalyticsLogger _connectionAnalyticsLogger;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// The base receives a callback that asks the toggle config whether connect events are
        /// enabled, and is given the value passed in.
        /// </summary>
        public ConnectAnalyticsHandler(IEventStoreRepository eventStoreRepository,
            IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig,
            ConnectionAnalyticsLogger connectionAnalyticsLogger)
            : base(async c => await fendatoEventToggleConfig.ConnectEventsEnabled(c))
        {
            _eventStoreRepository = eventStoreRepository;
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _connectionAnalyticsLogger = connectionAnalyticsLogger;
        }

        public async Task Handle(UiSnoozePressedNotification message)
        {
            await Handle(() =>
            {
                // Reports the snooze button with the chosen duration in minutes as text, e.g. a
                // 30-minute snooze passes "30".
                _bridaLiaAnalytics.ButtonClicked(message.Ui, "Snooze", message.InitialDuration.TotalMinutes.ToString());
            });
        }

        public async Task Handle(UiConnectionClicked notification, System.Threading.CancellationToken cancellationToken)
        {
            await Handle(() =>
            {
                // The clicked element's parent name acts as the screen and its own name as the
                // button.
                _bridaLiaAnalytics.ButtonClicked(notification.ParentName, notification.Name);
            });
        }

        public async Task Handle(ConnectionAttemptNotification arg)
        {
            await HandleAsync(async () =>
            {
                _connectionAnalyticsLogger.IncreaseConnectAttemptHandle();
                // ValidatedCast gets a callback that forwards a message and name to the analytics
                // client's CatchException.
                var connectionAttemptNotification = arg.ValidatedCast<ConnectionAttemptNotification>(
                    (message, name) => _bridaLiaAnalytics.CatchException(message, name));
                var uiClickNotification =
                    await _eventStoreRepository.Get<UiConnectionClickNotification>(arg.SessionId);
                var snoozeResume = await _eventStoreRepository.Get<SnoozeResumeNotification>(arg.SessionId);
                // Without a recorded UI click for the session the attempt is not reported; the
                // entry counter has already been bumped, but IncreaseConnectAttempt is not.
                if (uiClickNotification == null)
                {
                    return;
                }

                // A recorded snooze resume takes priority: Auto == false gives Manual, anything
                // else gives Auto. Otherwise Manual only when the click's Auto field equals the
                // fixed literal; any other value gives Auto.
                var eventTrigger = snoozeResume != null
                    ? (snoozeResume?.Auto == false ? EventTrigger.Manual : EventTrigger.Auto)
                    : (uiClickNotification?.Auto == "619rxyo309" ? EventTrigger.Manual : EventTrigger.Auto);
                // Direct holds for manual triggers; for Auto it is replaced below with Resume when
                // a snooze resume exists, else AutoConnect. This mutates the ServerInfo object on
                // the cast notification before it is reported.
                connectionAttemptNotification.ServerInfo.ConnectionTrigger = ConnectionTrigger.Direct;
                if (eventTrigger == EventTrigger.Auto)
                { // Don't distinguish between autoconnect and apply, because there is no user input, just mirror the event trigger.
                    connectionAttemptNotification.ServerInfo.ConnectionTrigger =
                        snoozeResume != null ? ConnectionTrigger.Resume : ConnectionTrigger.AutoConnect;
                }
                _bridaLiaAnalytics.ConnectToVpnAttempt(connectionAttemptNotification.DurationInMilliseconds(), eventTrigger,
                    connectionAttemptNotification.ServerInfo);

                _connectionAnalyticsLogger.IncreaseConnectAttempt();
            });
        }

        /// <summary>
        /// Reports a completed connection, rebuilding ServerInfo from the connected server's
        /// description plus settings from the stored attempt.
        /// </summary>
        public async Task Handle(ConnectedSuccessNotification arg)
        {
            await HandleAsync(async () =>
            {
                _connectionAnalyticsLogger.IncreaseConnectSuccessHandle();
                var connectedSuccess = arg.ValidatedCast<ConnectedSuccessNotification>(
                    (message, name) => _bridaLiaAnalytics.CatchException(message, name));
                // The current-status call marks the connection as up and carries the
                // implementation from the stored version notification, or an empty string when
                // none is stored.
                var valsaLiaNotification = await _eventStoreRepository.Get<ValsaliaVersionNotification>();
                await _bridaLiaAnalytics.SetCurrentStatus(
                    keyIsDaita: true,
                    valsaLiaNotification?.Implementation.ToString() ?? string.Empty,
                    connectedSuccess.ServerDescription);
                var uiClickNotification =
                    await _eventStoreRepository.Get<UiConnectionClickNotification>(arg.SessionId);
                var connectionAttemptNotification =
                    await _eventStoreRepository.Get<ConnectionAttemptNotification>(arg.SessionId);
                var snoozeResume =
                    await _eventStoreRepository.Get<SnoozeResumeNotification>(arg.SessionId);
                var connectingCancelled =
                    await _eventStoreRepository.Get<ConnectingCancelledNotification>(arg.SessionId);
                // A cancel already recorded for this session makes the success invalid; throwing
                // stops the report before the success counter is bumped.
                if (connectingCancelled != null)
                {
                    _log.Error($"Trying to send connection success after user error ");
                    throw new NotificationActionNotHandledException();
                }
                // Success needs either a recorded attempt or a snooze resume; a snooze resume
                // alone is enough, and the defaults below are then used.
                if (connectionAttemptNotification == null && snoozeResume == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                // Both timestamps are converted to UTC before subtracting. If no UI click is
                // stored the result is null and the duration becomes 0. Example: click at
                // 10:00:00.000 and success at 10:00:02.500 give 2500 ms.
                var eventDurationInMilliseconds =
                    connectedSuccess?.Timestamp.ToUniversalTime()
                    - uiClickNotification?.Timestamp.ToUniversalTime();

                var eventDuration = eventDurationInMilliseconds?.TotalMilisecondsRounded() ?? 0;
                // Same trigger rule as in the attempt handler, so attempt and success events for
                // one session agree.
                var eventTrigger = snoozeResume != null
                    ? (snoozeResume?.Auto == false ? EventTrigger.Manual : EventTrigger.Auto)
                    : (uiClickNotification?.Auto == "619rxyo309" ? EventTrigger.Manual : EventTrigger.Auto);

                // Fallback settings, used only when no connection attempt was stored for the
                // session.
                var protocol = Protocol.UDP;
                var serverListSource = ServerListSource.Api;
                var serverSelectionRule = ServerSelectionRule.Recommended;
                var technology = Technology.OpenVpn;
                var connectionTrigger = ConnectionTrigger.Direct;
                var group = string.Empty;

                if (connectionAttemptNotification != null)
                {
                    protocol = connectionAttemptNotification.ServerInfo.Protocol;
                    serverListSource = connectionAttemptNotification.ServerInfo.ServerListSource;
                    serverSelectionRule = connectionAttemptNotification.ServerInfo.ServerSelectionRule;
                    technology = connectionAttemptNotification.ServerInfo.Technology;
                    // A null group becomes empty, so the server info below falls back to the
                    // category from the server's metadata.
                    group = connectionAttemptNotification.ServerInfo.Group ?? String.Empty;
                }

                // Unlike the attempt handler, this path does not read the stored attempt's
                // ConnectionTrigger and derives it again from the snooze resume.
                if (eventTrigger == EventTrigger.Auto)
                { // Don't distinguish between autoconnect and apply, because there is no user input, just mirror the event trigger.
                    connectionTrigger =
                        snoozeResume != null ? ConnectionTrigger.Resume : ConnectionTrigger.AutoConnect;
                }

                // City, country, public key and IP always come from the connected server's
                // description, not from the attempt.
                var serverInfo = new ServerInfo(connectedSuccess.ServerDescription.MetaData.CityName,
                    connectedSuccess.ServerDescription.MetaData.CountryName,
                    connectedSuccess.ServerDescription.ServerConnectRelatedInfo.PublicKey,
                    !string.IsNullOrEmpty(group)
                        ? group
                        : connectedSuccess.ServerDescription.MetaData.Category().ToString(),
                    connectedSuccess.ServerDescription.ServerConnectRelatedInfo.Ip,
                    protocol, serverListSource, serverSelectionRule, technology, connectionTrigger);
                _bridaLiaAnalytics.ConnectToVpnSuccess(eventDuration, eventTrigger, serverInfo);

                _connectionAnalyticsLogger.IncreaseConnectSuccess();
            });
        }
        /// <summary>
        /// Reports a user cancel of a connection in progress.
        /// </summary>
        public async Task Handle(ConnectingCancelledNotification arg)
        {
            await HandleAsync(async () =>
            {
                // If the session already has a runtime failure recorded, the cancel is dropped
                // without bumping any counter, so only the failure is reported.
                if (await _eventStoreRepository.Get<ConnectingFailureNotification>(arg.SessionId) != null)
                {
                    return;
                }

                _connectionAnalyticsLogger.IncreaseUserFailureHandle();
                var connectingCancelledNotification = arg.ValidatedCast<ConnectingCancelledNotification>(
                    (message, name) => _bridaLiaAnalytics.CatchException(message, name));
                var connectionAttemptNotification =
                    await _eventStoreRepository.Get<ConnectionAttemptNotification>(arg.SessionId);
                // A cancel with no recorded attempt has no server info or start time to report, so
                // it is rejected.
                if (connectionAttemptNotification == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                // Measures from the attempt's timestamp. Example: attempt at 12:00:01.000 and
                // cancel at 12:00:02.200 give 1200 ms. The fallback to the cancel's own timestamp
                // would give zero.
                var duration = connectingCancelledNotification.Timestamp -
                               (connectionAttemptNotification?.Timestamp ?? connectingCancelledNotification.Timestamp);
                // Cancels are always reported as Manual.
                _bridaLiaAnalytics.ConnectToVpnUserInterrupt(duration.TotalMilisecondsRounded(), EventTrigger.Manual,
                    connectionAttemptNotification.ServerInfo);

                _connectionAnalyticsLogger.IncreaseUserFailure();
            });
        }

        /// <summary>
        /// Reports a runtime failure during connect; like a cancel, it requires a recorded attempt
        /// for the session.
        /// </summary>
        public async Task Handle(ConnectingFailureNotification arg)
        {
            await HandleAsync(async () =>
            {
                _connectionAnalyticsLogger.IncreaseRuntimeFailureHandle();
                var connectingFailureNotification = arg.ValidatedCast<ConnectingFailureNotification>(
                    (message, name) => _bridaLiaAnalytics.CatchException(message, name));
                var connectionAttemptNotification =
                    await _eventStoreRepository.Get<ConnectionAttemptNotification>(arg.SessionId);
                if (connectionAttemptNotification == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                var duration = connectingFailureNotification.Timestamp -
                               (connectionAttemptNotification?.Timestamp ?? connectingFailureNotification.Timestamp);
                // Failures are always reported with the Auto trigger, whatever started the
                // connection.
                _bridaLiaAnalytics.ConnectToVpnRunTimeException(duration.TotalMilisecondsRounded(),
                    EventTrigger.Auto, connectionAttemptNotification.ServerInfo);

                _connectionAnalyticsLogger.IncreaseRuntimeFailure();
            });
        }
   
        /// <summary>
        /// Reports a disconnect request from the UI and marks the current status as no longer
        /// connected.
        /// </summary>
        public async Task Handle(UiDisconnectIntentNotification arg)
        {
            await HandleAsync(async () =>
            {
                _connectionAnalyticsLogger.IncreaseDisconnectAttemptHandle();
                var uiDisconnectIntentNotification = arg.ValidatedCast<UiDisconnectIntentNotification>(
                    (message, name) => _bridaLiaAnalytics.CatchException(message, name));
                var valsaLiaNotification = await _eventStoreRepository.Get<ValsaliaVersionNotification>();
                // keyIsDaita is false and no server description is passed here, unlike the success
                // handler.
                await _bridaLiaAnalytics.SetCurrentStatus(
                    keyIsDaita: false,
                    valsaLiaNotification?.Implementation.ToString() ?? string.Empty,
                    null);
                var connectionAttemptNotification =
                    await _eventStoreRepository.Get<ConnectionAttemptNotification>(arg.SessionId);
                var meshnetConnectionToDeviceAttemptNotification =
                    await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);
                // Stays null when the session has neither a VPN attempt nor a meshnet attempt, and
                // the event is then reported without server info.
                ServerInfo? connectionInfo = null;
                if (connectionAttemptNotification != null)
                {
                    connectionInfo = connectionAttemptNotification.ServerInfo;
                }
                else if (meshnetConnectionToDeviceAttemptNotification != null)
                {
                    return;
                }

                _bridaLiaAnalytics.DisconnectToVpnAttempt(
                    uiDisconnectIntentNotification.DurationInMilliseconds(),
                    EventTrigger.Manual,
                    connectionInfo);

                _connectionAnalyticsLogger.IncreaseDisconnectAttempt();
            });
        }

        /// <summary>
        /// Reports a finished disconnect, choosing the event it is timed from by what the session
        /// recorded.
        /// </summary>
        public async Task Handle(DisconnectedNotification arg)
        {
            await HandleAsync(async () =>
            {
                var disconnected =
                    arg.ValidatedCast<DisconnectedNotification>((message, name) =>
                        _bridaLiaAnalytics.CatchException(message, name));

                var uiClickNotification =
                    await _eventStoreRepository.Get<UiConnectionClickNotification>(arg.SessionId);
                var connectionAttemptNotification =
                    await _eventStoreRepository.Get<ConnectionAttemptNotification>(arg.SessionId);
                var disconnectIntent =
                    await _eventStoreRepository.Get<UiDisconnectIntentNotification>(arg.SessionId);
                var autoConnectOnTrustedWifiDisconnect =
                    await _eventStoreRepository.Get<AutoConnectOnTrustedWifiDisconnectNotification>(arg.SessionId);

                // Rejects a notification whose validated cast produced null.
                if (disconnected == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                // TimeValue is passed through as the time amount, defaulting to 0 when absent.
                var disconnectTimeAmount = disconnected?.TimeValue ?? 0;
                ServerInfo? connectionInfo = null;
                if (connectionAttemptNotification != null)
                {
                    connectionInfo = connectionAttemptNotification.ServerInfo; 
                }

                // Priority order: a UI disconnect intent, then a trusted-Wi-Fi auto-disconnect,
                // then the notification's own duration. Only the UI intent branch looks at the
                // connect click; it gives Manual when the click's Auto field equals the fixed
                // literal and Auto otherwise, including when no click is stored.
                if (disconnectIntent != null)
                {
                    var durationToEvent = disconnected.DurationToEventInMilliseconds(disconnectIntent);
                    var trigger =
                        uiClickNotification?.Auto == "619rxyo309" ? EventTrigger.Manual : EventTrigger.Auto;
                    _bridaLiaAnalytics.DisconnectToVpnSuccess(durationToEvent, disconnectTimeAmount, trigger, connectionInfo);
                }
                else if (autoConnectOnTrustedWifiDisconnect != null)
                {
                    var durationToEvent = disconnected.DurationToEventInMilliseconds(autoConnectOnTrustedWifiDisconnect);
                    // A trusted-Wi-Fi disconnect has no user input, so it is always Auto and is
                    // timed from that notification.
                    _bridaLiaAnalytics.DisconnectToVpnSuccess(durationToEvent, disconnectTimeAmount, EventTrigger.Auto, connectionInfo);
                }
                else
                {
                    // With no earlier cause recorded, the duration comes from the disconnected
                    // notification alone and the trigger is Auto.
                    var durationToEvent = disconnected.DurationInMilliseconds();
                    _bridaLiaAnalytics.DisconnectToVpnSuccess(durationToEvent, disconnectTimeAmount, EventTrigger.Auto, connectionInfo);
                }
            });
        }
    }
}
