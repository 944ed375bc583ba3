/*
 * Turns meshnet connect and disconnect notifications into analytics events, mostly with a duration
 * taken from an earlier notification of the same flow. Each handler casts its argument with
 * ValidatedCast, giving it a callback that forwards warnings to developer analytics. Success,
 * failure and cancel handlers load the earlier notification from the event store, usually keyed by
 * SessionId, and subtract its time from their own timestamp to get rounded milliseconds. When a
 * required earlier notification is missing, the handler throws
 * NotificationActionNotHandledException, and most events are sent with EventTrigger.Manual.
 */
using System;
using System.Threading.Tasks;
using FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Shared;
using FendaTo.BridaLia.Enums;
using UiDisconnectIntentNotification = LorbeRel.Core.Models.Notifications.Connection.UiDisconnectIntentNotification;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;
using ConnectedSuccessNotification = LorbeRel.Core.Models.Notifications.ConnectedSuccessNotification;

namespace LorbeRel.Application.Services.Notifications.Analytics.Meshnet;

public class MeshnetConnectionAnalyticsHandler : IHandleMessage<MeshnetConnectionToDeviceAttemptNotification>,
    IHandleMessage<MeshnetConnectionToDeviceSuccessNotification>,
    IHandleMessage<MeshnetConnectionToDeviceCancelNotification>,
    IHandleMessage<MeshnetConnectionToDeviceFailureNotification>,
    IHandleMessage<UiDisconnectIntentNotification>,
    IHandleMessage<MeshnetDisconnectToDeviceSuccessNotification>,
    IHandleMessage<MeshnetDisconnectToDeviceCancelNotification>,
    IHandleMessage<MeshnetDisconnectToDeviceFailureNotification>
{
    /// <summary>
    /// Receives every meshnet analytics event that these handlers report.
    /// </summary>
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    /// <summary>
    /// Receives the warnings that ValidatedCast reports through Warn or through the inline callback
    /// in the disconnect-failure handler.
    /// </summary>
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Looks up earlier notifications by a Guid key, so later handlers can measure from when a flow
    /// began.
    /// </summary>
    private readonly IEventStoreRepository _eventStoreRepository;

    public MeshnetConnectionAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
        IEventStoreRepository eventStoreRepository,
        IDeveloperAnalytics developerAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _developerAnalytics = developerAnalytics;
        _eventStoreRepository = eventStoreRepository;
    }

    public async Task Handle(MeshnetConnectionToDeviceAttemptNotification arg)
    {
        // Reports the attempt with the notification's own DurationInMilliseconds value and does no
        // store lookup.
        var attemptNotification = arg.ValidatedCast<MeshnetConnectionToDeviceAttemptNotification>(this.Warn);
        _bridaLiaAnalytics.ConnectToMeshnetDeviceAttempt(attemptNotification.DurationInMilliseconds(),
            EventTrigger.Manual);
        // Awaits nothing real; it gives the async method an await while all of its work runs
        // synchronously.
        await Task.CompletedTask;
    }

    public async Task Handle(MeshnetConnectionToDeviceSuccessNotification arg)
    {
        var connectionSuccessNotification = arg.ValidatedCast<MeshnetConnectionToDeviceSuccessNotification>(this.Warn);
        // The stored attempt supplies ConnectionIntentTime, the start point from which the success
        // duration is measured.
        var connectionAttemptNotification =
            await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);
        if (connectionAttemptNotification == null)
        {
            throw new NotificationActionNotHandledException();
        }

        // Intent at time T and success at T plus 1.5 s give 1500; if the cast result is null, the
        // null-conditional chain yields null and 0 is reported.
        var connectionDuration =
            (connectionSuccessNotification?.Timestamp - connectionAttemptNotification.ConnectionIntentTime)
            ?.TotalMilisecondsRounded();
        _bridaLiaAnalytics.ConnectToMeshnetDeviceSuccess(connectionDuration ?? 0, EventTrigger.Manual);
    }

    public async Task Handle(MeshnetConnectionToDeviceFailureNotification arg)
    {
        var connectingFailureNotification =
            arg.ValidatedCast<MeshnetConnectionToDeviceFailureNotification>(this.Warn);
        var connectionAttemptNotification =
            await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);
        if (connectionAttemptNotification == null)
        {
            throw new NotificationActionNotHandledException();
        }

        // Measured like the success duration, but with no null-conditional operator, so the cast
        // result is dereferenced directly.
        int connectionDuration =
            (connectingFailureNotification.Timestamp - connectionAttemptNotification.ConnectionIntentTime)
            .TotalMilisecondsRounded();
        _bridaLiaAnalytics.ConnectToMeshnetDeviceRunTimeException(connectionDuration, EventTrigger.Manual);
    }

    public async Task Handle(MeshnetConnectionToDeviceCancelNotification arg)
    {
        var connectionCancelNotification =
            arg.ValidatedCast<MeshnetConnectionToDeviceCancelNotification>(this.Warn);
        var lastSuccessConnectionAttempt =
            await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);

        // A stored failure for the session decides whether this cancel counts as a user interrupt.
        var lastConnectionFailure =
            await _eventStoreRepository.Get<MeshnetConnectionToDeviceFailureNotification>(arg.SessionId);
        // Null when no failure is stored; otherwise 10 seconds after the failure.
        var deadline = lastConnectionFailure?.Timestamp.AddSeconds(10);
        // With no failure, deadline is null, the lifted comparison is false and the event is
        // reported. A failure at T with a cancel at T plus 4 s is suppressed, while a cancel at T
        // plus 12 s is reported.
        if (!(deadline >= connectionCancelNotification.Timestamp))
        {
            if (lastSuccessConnectionAttempt == null)
            {
                throw new NotificationActionNotHandledException();
            }

            // Time from the stored attempt's ConnectionIntentTime to the cancel, rounded by
            // TotalMilisecondsRounded.
            int continuedDisconnectForSeconds = (connectionCancelNotification.Timestamp -
                                                 lastSuccessConnectionAttempt.ConnectionIntentTime)
                .TotalMilisecondsRounded();
            _bridaLiaAnalytics.ConnectToMeshnetDeviceUserInterrupt(continuedDisconnectForSeconds,
                EventTrigger.Manual);
        }
    }

    public async Task Handle(UiDisconnectIntentNotification arg)
    {
        var disconnectAttemptNotification = arg.ValidatedCast<UiDisconnectIntentNotification>(this.Warn);

        // The meshnet connection success of the session; without one there is no meshnet
        // connection to disconnect from.
        var connectSuccessNotification =
            await _eventStoreRepository.Get<MeshnetConnectionToDeviceSuccessNotification>(arg.SessionId);

        // A general ConnectedSuccessNotification for the same session, compared by timestamp with
        // the meshnet success.
        var disconnectSuccessNotification =
            await _eventStoreRepository.Get<ConnectedSuccessNotification>(arg.SessionId);

        // Skips the event when no meshnet success exists or a general connection succeeded after
        // it. A null timestamp on either side makes the lifted comparison false.
        if (connectSuccessNotification == null ||
            disconnectSuccessNotification?.Timestamp > connectSuccessNotification?.Timestamp)
        {
            return;
        }

        if (connectSuccessNotification == null)
        {
            throw new NotificationActionNotHandledException();
        }

        _bridaLiaAnalytics.DisconnectToMeshnetDeviceAttempt(disconnectAttemptNotification.DurationInMilliseconds(),
            EventTrigger.Manual);
    }

    public async Task Handle(MeshnetDisconnectToDeviceSuccessNotification arg)
    {
        var disconnectSuccessNotification =
            arg.ValidatedCast<MeshnetDisconnectToDeviceSuccessNotification>(this.Warn);

        // The lookup key is ConnectionId when one is set; otherwise it falls back to SessionId.
        var connectionFailureGuid = arg.SessionId;
        if (disconnectSuccessNotification.ConnectionId != Guid.Empty)
        {
            connectionFailureGuid = disconnectSuccessNotification.ConnectionId;
        }

        // The disconnect intent stored under that key marks when the disconnect began.
        var lastConnectionSuccess =
            await _eventStoreRepository.Get<UiDisconnectIntentNotification>(connectionFailureGuid);

        // TimeValue is sent as the first value of the success event, with 0 used when it is null.
        var serverFreeUsage = disconnectSuccessNotification?.TimeValue ?? 0;
        // Without a stored intent, the timestamp is subtracted from itself, so the duration is 0
        // and no exception is thrown.
        int continuedDisconnectForMiliseconds = (disconnectSuccessNotification.Timestamp -
                                                 (lastConnectionSuccess?.Timestamp ??
                                                  disconnectSuccessNotification.Timestamp)).TotalMilisecondsRounded();

        _bridaLiaAnalytics.DisconnectToMeshnetDeviceSuccess(serverFreeUsage,
            continuedDisconnectForMiliseconds,
            EventTrigger.Manual);
    }

    public async Task Handle(MeshnetDisconnectToDeviceCancelNotification arg)
    {
        var disconnectCancelNotification =
            arg.ValidatedCast<MeshnetDisconnectToDeviceCancelNotification>(this.Warn);

        // Unlike the disconnect-success handler, this lookup uses only SessionId and throws when
        // no intent is stored.
        var disconnectSuccessNotification =
            await _eventStoreRepository.Get<UiDisconnectIntentNotification>(arg.SessionId);

        if (disconnectSuccessNotification == null)
        {
            throw new NotificationActionNotHandledException();
        }

        // Cancel timestamp minus the intent timestamp; an intent at T with a cancel at T plus 2 s
        // gives 2000.
        int continuedDisconnectForMiliseconds =
            (disconnectCancelNotification.Timestamp - (disconnectSuccessNotification?.Timestamp ??
                                                       disconnectCancelNotification.Timestamp))
            .TotalMilisecondsRounded();
        _bridaLiaAnalytics.DisconnectToMeshnetDeviceUserInterrupt(continuedDisconnectForMiliseconds,
            EventTrigger.Manual);
    }

    public async Task Handle(MeshnetDisconnectToDeviceFailureNotification arg)
    {
        // The inline callback does the same as Warn.
        var disconnectFailureNotification = arg.ValidatedCast<MeshnetDisconnectToDeviceFailureNotification>(
            (message, name) =>
                _developerAnalytics.SendDebuggerExceptionHandlingEvent(message: message, name: name));

        var disconnectSuccessNotification =
            await _eventStoreRepository.Get<UiDisconnectIntentNotification>(arg.SessionId);

        if (disconnectSuccessNotification == null)
        {
            throw new NotificationActionNotHandledException();
        }

        // Failure timestamp minus the stored intent timestamp, reported as a run-time exception.
        int continuedDisconnectForMiliseconds = (disconnectFailureNotification.Timestamp -
                                                 (disconnectSuccessNotification?.Timestamp ??
                                                  disconnectFailureNotification.Timestamp)).TotalMilisecondsRounded();
        _bridaLiaAnalytics.DisconnectToMeshnetDeviceRunTimeException(continuedDisconnectForMiliseconds,
            EventTrigger.Manual);
    }

    /// <summary>
    /// Passed to ValidatedCast as its warning callback; it forwards the message and name to
    /// developer analytics unchanged.
    /// </summary>
    private void Warn(string message, string name)
    {
        _developerAnalytics.SendDebuggerExceptionHandlingEvent(message: message, name: name);
    }
}
