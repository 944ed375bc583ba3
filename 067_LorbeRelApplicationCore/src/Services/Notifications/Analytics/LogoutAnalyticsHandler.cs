/*
 * Reports logout attempts and logout outcomes to analytics, using a delegate to
 * LogoutEventsEnabled that is given to the base handler. For an attempt, the logout source decides
 * whether the trigger is User or App. For a completed logout, the source and the events stored for
 * the session decide between success and runtime exception. It also decides whether the duration
 * is the event's own or is measured from a stored attempt.
 */
using System.Threading.Tasks;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Settings;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class LogoutAnalyticsHandler
    : BaseAnalyticsHandler,
        IHandleMessage<LogoutNotification>,
        IHandleMessage<LogoutAttemptNotification>
{
    private readonly IEventStoreRepository _eventStoreRepository;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public LogoutAnalyticsHandler(IEventStoreRepository eventStoreRepository, IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.LogoutEventsEnabled(c))
    {
        _eventStoreRepository = eventStoreRepository;
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// LogoutFromUi maps to the User trigger and LogoutFromServiceMessage to App. Any other source
    /// value falls through the switch and reports nothing.
    /// </summary>
    public async Task Handle(LogoutAttemptNotification @event) => await base.Handle(() =>
    {
        switch (@event.Source)
        {
            case LogoutSource.LogoutFromUi:
                _bridaLiaAnalytics.LogoutAttempt(@event.DurationInMilliseconds(), EventTrigger.User);
                break;
            case LogoutSource.LogoutFromServiceMessage:
                _bridaLiaAnalytics.LogoutAttempt(@event.DurationInMilliseconds(), EventTrigger.App);
                break;
        }
    });

    public async Task Handle(LogoutNotification @event) => await base.HandleAsync(async () =>
    {
        // A service-message logout reports its own duration and looks up no attempt.
        if (@event.LogoutSource == LogoutSource.LogoutFromServiceMessage)
        {
            var validateUserAuthenticationTokenMessage = await _eventStoreRepository.Get<ValidateUserAuthenticationTokenMessagingBusEvent>(@event.SessionId);
            var mfa = await _eventStoreRepository.Get<MfaFinishedMessagingBusEvent>(@event.SessionId);
            var duration = @event.DurationInMilliseconds();
            
            // This branch reports a runtime exception only when both lookups return null. For
            // example, a stored token-validation event with no MFA event still counts as
            // LogoutSuccess.
            if (validateUserAuthenticationTokenMessage == null && mfa == null)
                _bridaLiaAnalytics.LogoutRunTimeException(duration, EventTrigger.App);
            else
                _bridaLiaAnalytics.LogoutSuccess(duration, EventTrigger.App);
        }
        else if (await _eventStoreRepository.Get<LogoutAttemptNotification>(@event.SessionId) is { } logoutAttempt)
            _bridaLiaAnalytics.LogoutSuccess(@event.DurationToEventInMilliseconds(logoutAttempt), EventTrigger.User);
        else
            throw new NotificationActionNotHandledException();
    });
}
