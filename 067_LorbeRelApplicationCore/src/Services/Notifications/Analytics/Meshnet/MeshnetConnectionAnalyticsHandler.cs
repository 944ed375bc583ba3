/*
 * Turns meshnet device connect and disconnect notifications into analytics events, one handler per
 * notification type. Every handler validates the incoming notification with ValidatedCast, and
 * most then fetch an earlier notification of the same session from the event store. From the two
 * timestamps they compute a duration and report it to the analytics service. All handlers except
 * the connection attempt run their body through the base HandleAsync. The base class is built with
 * a delegate that asks the toggle config whether meshnet events are enabled. Success, failure and
 * cancel handlers expect the attempt or intent notification for that session to be retrievable
 * first.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using System.Threading.Tasks;
using static FendaTo.BridaLia.Enums.EventTrigger;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics.Meshnet
{
    /// <summary>
    /// Implements one IHandleMessage per notification type, so a single instance serves the whole
    /// connect and disconnect lifecycle.
    /// </summary>
    public class MeshnetConnectionAnalyticsHandler : BaseAnalyticsHandler,
        IHandleMessage<MeshnetConnectionToDeviceAttemptNotification>,
        IHandleMessage<MeshnetConnectionToDeviceSuccessNotification>,
        IHandleMessage<MeshnetConnectionToDeviceCancelNotification>,
        IHandleMessage<MeshnetConnectionToDeviceFailureNotification>,
        IHandleMessage<UiDisconnectIntentNotification>,
        IHandleMessage<MeshnetDisconnectToDeviceSuccessNotification>,
        IHandleMessage<MeshnetDisconnectToDeviceCancelNotification>,
        IHandleMessage<MeshnetDisconnectToDeviceFailureNotification>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        /// <summary>
        /// Supplies the earlier notifications, keyed by session or connection id, that durations
        /// are measured from.
        /// </summary>
        private readonly IEventStoreRepository _eventStoreRepository;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// The lambda handed to the base constructor defers the toggle lookup until the base
        /// invokes it, passing its own argument through as c.
        /// </summary>
        public MeshnetConnectionAnalyticsHandler(
            IBridaLiaAnalytics bridaLiaAnalytics,
            IEventStoreRepository eventStoreRepository,
            LorbeRel.Core.Interfaces.FeatureConfig.IFendatoEventToggleConfig fendatoEventToggleConfig)
        : base(async c => await fendatoEventToggleConfig.MeshnetEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _eventStoreRepository = eventStoreRepository;
        }

        /// <summary>
        /// Needs no earlier event: the duration is read from the attempt notification itself. The
        /// empty await only keeps the method async.
        /// </summary>
        public async Task Handle(MeshnetConnectionToDeviceAttemptNotification arg)
        {
            // The callback forwards any message and name from the cast to the analytics
            // CatchException call.
            var currentNotification = arg.ValidatedCast(
                (message, name) => _bridaLiaAnalytics.CatchException(
                    message: message,
                    name: name));
            _bridaLiaAnalytics.ConnectToMeshnetDeviceAttempt(
                currentNotification.DurationInMilliseconds(),
                UiClick);
            await Task.CompletedTask;
        }

        public async Task Handle(MeshnetConnectionToDeviceSuccessNotification arg) =>
            await HandleAsync(async () =>
            {
                var currentNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));

                // A success with no stored attempt for the session throws instead of reporting a
                // duration.
                var connectAttemptNotification = await _eventStoreRepository
                    .Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId)
                    ?? throw new NotificationActionNotHandledException();

                // Both timestamps are converted to UTC before subtracting. If either side is null
                // the whole expression becomes null and 0 is reported. Example: attempt at
                // 10:00:00.000 and success at 10:00:01.250 give a 1250 ms span.
                var connectingDuration = (currentNotification?.Timestamp.ToUniversalTime()
                    - connectAttemptNotification?.Timestamp.ToUniversalTime())
                    ?.TotalMilisecondsRounded();

                _bridaLiaAnalytics.ConnectToMeshnetDeviceSuccess(connectingDuration ?? 0, UiClick);
            });

        public async Task Handle(MeshnetConnectionToDeviceFailureNotification arg) =>
            await HandleAsync(async () =>
            {
                var connectingFailureNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));
                var connectAttemptNotification = await _eventStoreRepository
                    .Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId)
                    ?? throw new NotificationActionNotHandledException();
                // Unlike the success path, the timestamps are subtracted without UTC conversion.
                // This is the only event reported with BackgroundProcess as its trigger.
                var connectingDuration = (connectingFailureNotification.Timestamp
                    - (connectAttemptNotification?.Timestamp ?? connectingFailureNotification.Timestamp)).TotalMilisecondsRounded();

                _bridaLiaAnalytics.ConnectToMeshnetDeviceRunTimeException(
                    connectingDuration,
                    BackgroundProcess);
            });

        public async Task Handle(MeshnetConnectionToDeviceCancelNotification arg) =>
            await HandleAsync(async () =>
            {
                var currentNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));

                // Both lookups happen before any decision, so the local check below can read the
                // stored failure.
                var connectAttemptNotification = await _eventStoreRepository
                    .Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);

                var connectFailureNotification = await _eventStoreRepository
                    .Get<MeshnetConnectionToDeviceFailureNotification>(arg.SessionId);
                // A cancel that arrives within 10 seconds of a stored failure is dropped, so the
                // failure counts once. Example: failure at 12:00:00 and cancel at 12:00:08 are
                // skipped; a cancel at 12:00:15 is reported.
                if (connectingFailureNotificationSent())
                {
                    return;
                }

                // Checked only after the failure test, so a recent failure silences the cancel
                // even when no attempt is stored.
                if (connectAttemptNotification == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                var connectingDuration = (currentNotification.Timestamp - (connectAttemptNotification?.Timestamp ?? currentNotification.Timestamp)).TotalMilisecondsRounded();
                _bridaLiaAnalytics.ConnectToMeshnetDeviceUserInterrupt(
                    connectingDuration,
                    UiClick);

                // A local function declared after its use; C# allows this, and it reads the
                // variables captured above at call time.
                bool connectingFailureNotificationSent() => connectFailureNotification?.Timestamp.AddSeconds(10) >= currentNotification.Timestamp;
            });

        public async Task Handle(UiDisconnectIntentNotification arg) =>
            await HandleAsync(async () =>
            {
                var disconnectAttemptNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));

                // Both success kinds are fetched so the handler can tell which connection the
                // disconnect intent belongs to.
                var connectSuccessNotification = await _eventStoreRepository
                    .Get<MeshnetConnectionToDeviceSuccessNotification>(arg.SessionId);

                var connectedSuccessNotification = await _eventStoreRepository
                    .Get<ConnectedSuccessNotification>(arg.SessionId);

                // Nothing is reported when the session has no meshnet success. It is also skipped
                // when a ConnectedSuccessNotification is newer than the meshnet success, since the
                // latest connection was then not a meshnet one.
                if (connectSuccessNotification == null ||
                    connectedSuccessNotification?.Timestamp > connectSuccessNotification?.Timestamp)
                {
                    return;
                }

                if (connectSuccessNotification == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                _bridaLiaAnalytics.DisconnectToMeshnetDeviceAttempt(
                    disconnectAttemptNotification.DurationInMilliseconds(),
                    UiClick);
            });

        public async Task Handle(MeshnetDisconnectToDeviceSuccessNotification arg) =>
            await HandleAsync(async () =>
            {
                var disconnectSuccessNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));

                // A non-empty ConnectionId replaces the session id for both lookups, so the
                // disconnect is matched to the connection it closes.
                var sessionId = arg.SessionId;
                if (disconnectSuccessNotification.ConnectionId != System.Guid.Empty)
                {
                    sessionId = disconnectSuccessNotification.ConnectionId;
                }

                var connectSuccessNotification = await _eventStoreRepository
                    .Get<MeshnetConnectionToDeviceSuccessNotification>(sessionId);

                var disconnectAttemptNotification = await _eventStoreRepository
                    .Get<UiDisconnectIntentNotification>(sessionId);

                // The disconnect intent may be missing, but the earlier meshnet success must be
                // present.
                if (connectSuccessNotification == null)
                {
                    throw new NotificationActionNotHandledException();
                }

                // serverDuration comes from the notification's TimeValue. appDuration spans from
                // the UI intent to this notification, falling back to its own timestamp so a
                // missing intent gives 0.
                _bridaLiaAnalytics.DisconnectToMeshnetDeviceSuccess(
                    serverDuration: disconnectSuccessNotification?.TimeValue ?? 0,
                    appDuration: (disconnectSuccessNotification.Timestamp
                        - (disconnectAttemptNotification?.Timestamp ?? disconnectSuccessNotification.Timestamp))
                        .TotalMilisecondsRounded(),
                    UiClick);
            });

        public async Task Handle(MeshnetDisconnectToDeviceCancelNotification arg) =>
            await HandleAsync(async () =>
            {
                var disconnectCancelNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));

                // A disconnect cancel without a stored UI intent for the session throws rather
                // than reporting.
                var disconnectAttemptNotification = await _eventStoreRepository
                    .Get<UiDisconnectIntentNotification>(arg.SessionId)
                    ?? throw new NotificationActionNotHandledException();

                // The duration runs from the UI intent to the cancel, e.g. intent at 09:15:02.000
                // and cancel at 09:15:02.400 give 400 ms.
                _bridaLiaAnalytics.DisconnectToMeshnetDeviceUserInterrupt(
                    (disconnectCancelNotification.Timestamp
                    - (disconnectAttemptNotification?.Timestamp ?? disconnectCancelNotification.Timestamp))
                    .TotalMilisecondsRounded(),
                    UiClick);
            });

        public async Task Handle(MeshnetDisconnectToDeviceFailureNotification arg) =>
            await HandleAsync(async () =>
            {
                var disconnectFailureNotification = arg.ValidatedCast(
                    (message, name) => _bridaLiaAnalytics.CatchException(
                        message: message,
                        name: name));

                // Like the cancel path, a failure requires the stored disconnect intent of the
                // same session.
                var disconnectAttemptNotification = await _eventStoreRepository
                    .Get<UiDisconnectIntentNotification>(arg.SessionId)
                    ?? throw new NotificationActionNotHandledException();

                // Unlike the connect failure, this runtime exception is reported with UiClick as
                // the trigger.
                _bridaLiaAnalytics.DisconnectToMeshnetDeviceRunTimeException(
                    (disconnectFailureNotification.Timestamp
                    - (disconnectAttemptNotification?.Timestamp ?? disconnectFailureNotification.Timestamp))
                    .TotalMilisecondsRounded(),
                    UiClick);
            });
    }
}
