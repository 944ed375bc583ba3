/*
 * Turns logout events into analytics reports. LogoutAttempt is reported at once and, like
 * MFAFinished, is kept in an event history. On LogoutSuccess, the origin selects a helper that
 * picks the report, its trigger and its exception code, and computes a duration either between two
 * event timestamps or from an event's timestamp to the provider's current time. The history is
 * then cleared. Success handling is serialized by an async lock; the attempt and MFA handlers and
 * LogoutError do not take it. LogoutError reports a runtime exception and leaves the history as it
 * is.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Application.Services.Authentication;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using LorbeRel.Core.Concurrency;
using FendaTo.BridaLia.Enums;
using ExceptionCodes = BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace LorbeRel.Application.Services.Notifications.Analytics;

/// <summary>
/// Handles logout analytics.
/// </summary>
public class LogoutAnalyticsHandler : IEventHandler<LogoutAttempt>, INotificationHandler<LogoutAttempt>,
    IEventHandler<LogoutSuccess>, INotificationHandler<LogoutSuccess>,
    IEventHandler<MFAFinished>, INotificationHandler<MFAFinished>,
    IEventHandler<LogoutError>, INotificationHandler<LogoutError>
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IDateTimeProvider _dataTimeProvider;
    /// <summary>
    /// Holds the events seen since the last LogoutSuccess. Clearing it after each success keeps an
    /// older attempt from pairing with a later success.
    /// </summary>
    private readonly List<IBaseEvent> _eventHistory = new();
    private readonly AsyncLock _lock = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="LogoutAnalyticsHandler"/> class.
    /// </summary>
    /// <param name="bridaLiaAnalytics">LorbeRel desktop app analytics.</param>
    /// <param name="dataTimeProvider">Provides timely reliable time.</param>
    public LogoutAnalyticsHandler(
        IBridaLiaAnalytics bridaLiaAnalytics,
        IDateTimeProvider dataTimeProvider)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _dataTimeProvider = dataTimeProvider;
    }

    /// <inheritdoc/>
    public Task Handle(MFAFinished notification, CancellationToken cancellationToken)
    {
        _eventHistory.Add(notification);
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Task Handle(LogoutAttempt notification, CancellationToken cancellationToken)
    {
        _eventHistory.Add(notification);
        // The attempt is reported with a duration of 0. Only the User origin counts as Manual;
        // every other origin is Automatic.
        _bridaLiaAnalytics.LogoutAttempt(
            0,
            notification.LogoutOrigin == LogoutOrigin.User ? EventTrigger.Manual : EventTrigger.Automatic);
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public async Task Handle(LogoutSuccess notification, CancellationToken cancellationToken)
    {
        // The using declaration releases the lock when the method returns, which is after the
        // history has been cleared.
        using var @lock = await _lock.LockAsync(cancellationToken);

        switch (notification.LogoutOrigin)
        {
            case LogoutOrigin.TokenValidator:
                {
                    HandleTokenValidatorLoginError(notification);
                    break;
                }

            case LogoutOrigin.User:
                {
                    HandleUserLogoutAnalytics(notification);
                    break;
                }

            case LogoutOrigin.NotificationCenter:
                {
                    HandleNotificationCenterLogoutAnalytics(notification);
                    break;
                }

            case LogoutOrigin.StartupFlowRejected:
                {
                    HandleStartupLogoutAnalytics(notification);
                    break;
                }

            default:
                {
                    // Origins without their own case are reported as a runtime exception, with
                    // int.MaxValue passed as the duration and an Automatic trigger.
                    _bridaLiaAnalytics.LogoutRunTimeException(
                        int.MaxValue,
                        EventTrigger.Automatic);
                    break;
                }
        }

        // Clearing happens after every branch, so the removals inside the helpers only affect
        // lookups made before this point.
        _eventHistory.Clear();
    }

    /// <inheritdoc/>
    public Task Handle(LogoutError notification, CancellationToken cancellationToken)
    {
        // The error report is not added to the history, so a later LogoutSuccess can still pair
        // with the recorded attempt.
        _bridaLiaAnalytics.LogoutRunTimeException(
            int.MaxValue,
            notification.LogoutOrigin == LogoutOrigin.User ? EventTrigger.Manual : EventTrigger.Automatic);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Handles analytics event when logout occurs because the startup flow was rejected.
    /// </summary>
    /// <param name="notification">Logout event about which client was succeeded in logging out.</param>
    private void HandleStartupLogoutAnalytics(LogoutSuccess notification)
    {
        // Example: if the attempt's TimeStamp is 1.25 s earlier than the success's, the reported
        // duration is about 1250 ms, after the extension's rounding.
        var foundLogoutAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>();
        if (foundLogoutAttempt is not null)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (notification.TimeStamp - foundLogoutAttempt.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Automatic,
                ExceptionCodes.LogoutExceptionCode.Invalid403Response);

            _eventHistory.Remove(foundLogoutAttempt);
        }
        else
        {
            // Without a recorded attempt, the duration is the time elapsed since the LogoutSuccess
            // event was created, read from the date-time provider.
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - notification.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Automatic,
                ExceptionCodes.LogoutExceptionCode.Invalid403Response);
        }
    }

    /// <summary>
    /// Handles analytics event when failed logout occurs by token validation.
    /// </summary>
    /// <param name="notification">Logout event about which client was succeeded in logging out.</param>
    private void HandleTokenValidatorLoginError(LogoutSuccess notification)
    {
        // A recorded MFA event takes precedence: the report uses the TokenExpired code and the
        // time elapsed since that MFA event.
        var mfaEvent = _eventHistory.FirstOrDefaultOfType<MFAFinished>();
        if (mfaEvent is not null)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - mfaEvent.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Automatic,
                ExceptionCodes.LogoutExceptionCode.TokenExpired);

            _eventHistory.Remove(mfaEvent);
            return;
        }

        var foundLogoutAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>();
        if (foundLogoutAttempt is not null)
        {
            // The attempt is left in the history here; Handle clears the whole history right
            // afterwards.
            _bridaLiaAnalytics.LogoutSuccess(
                (notification.TimeStamp - foundLogoutAttempt.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Automatic,
                ExceptionCodes.LogoutExceptionCode.Invalid403Response);
            return;
        }

        // When neither an MFA event nor an attempt was recorded, a runtime exception is reported
        // instead of a success.
        _bridaLiaAnalytics.LogoutRunTimeException(
            int.MaxValue,
            EventTrigger.Automatic);
    }

    /// <summary>
    /// Handles analytics event when an user initiates logout by himself.
    /// </summary>
    /// <param name="notification">Logout event about which client was succeeded in logging out.</param>
    private void HandleUserLogoutAnalytics(LogoutSuccess notification)
    {
        // A user logout counts as a success only when a LogoutAttempt was recorded first;
        // otherwise a Manual runtime exception is reported.
        if (_eventHistory.FirstOrDefaultOfType<LogoutAttempt>() is null)
        {
            _bridaLiaAnalytics.LogoutRunTimeException(
                int.MaxValue,
                EventTrigger.Manual);
            return;
        }

        // The duration runs from the success event's creation to now, not from the attempt as it
        // does in the startup case.
        _bridaLiaAnalytics.LogoutSuccess(
            (_dataTimeProvider.UtcNow - notification.TimeStamp).TotalMilisecondsRounded(),
            EventTrigger.Manual,
            ExceptionCodes.LogoutExceptionCode.None); // the default code (None), as LogoutSuccess defaults it
    }

    /// <summary>
    /// Handles analytics event when an user requests to logout from notification center in-app notification.
    /// </summary>
    /// <param name="notification">Logout event about which client was succeeded in logging out.</param>
    private void HandleNotificationCenterLogoutAnalytics(LogoutSuccess notification)
    {
        // This takes the origin of the first recorded attempt, or null when there is none, and
        // null fails the pattern below.
        var logoutAttempt = _eventHistory.FirstOrDefaultOfType<LogoutAttempt>()?.LogoutOrigin;
        // Example: if the first recorded attempt came from the User origin, a runtime exception is
        // reported instead of AlienUser.
        if (logoutAttempt is LogoutOrigin.NotificationCenter)
        {
            _bridaLiaAnalytics.LogoutSuccess(
                (_dataTimeProvider.UtcNow - notification.TimeStamp).TotalMilisecondsRounded(),
                EventTrigger.Automatic,
                ExceptionCodes.LogoutExceptionCode.AlienUser);
        }
        else
        {
            _bridaLiaAnalytics.LogoutRunTimeException(
                int.MaxValue,
                EventTrigger.Automatic);
        }
    }
}
