/*
 * Turns sign-up events into attempt, success and runtime-exception metrics, timing them against
 * the intent event stored for the same session. Success and error handlers load that intent from
 * the event store by SessionId and, in most cases, drop the report when it is missing or outside a
 * one-hour window. A success that follows a login intent is reported as an attempt plus a success
 * and logged as a change of flow.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Onboarding;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class SignUpAnalyticsHandler : BaseAnalyticsHandler,
    IHandleMessage<SignUpIntentNotification>,
    IHandleMessage<SignUpSuccessNotification>,
    IHandleMessage<SignUpRedirectErrorNotification>,
    IHandleMessage<SignUpErrorNotification>,
    IHandleMessage<SignUpSuccessAfterLoginIntentNotification>
{
    private readonly IEventStoreRepository _eventStoreRepository;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public SignUpAnalyticsHandler(
        IEventStoreRepository eventStoreRepository,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.SignUpEventsEnabled(c))
    {
        _eventStoreRepository = eventStoreRepository;
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// Reported right away with the intent's own duration; no store lookup is needed.
    /// </summary>
    public async Task Handle(SignUpIntentNotification @event) =>
        await Handle(() => _bridaLiaAnalytics.RegisterAttempt(@event.DurationInMilliseconds()));

    public async Task Handle(SignUpSuccessNotification @event) => await HandleAsync(async () =>
    {
        SignUpIntentNotification? intentEvent = await _eventStoreRepository.Get<SignUpIntentNotification>(@event.SessionId);

        if (intentEvent is null)
        {
            return;
        }

        // Drops successes for users created before the intent, or arriving more than an hour after
        // it. For example, an intent at 10:00 UTC with a success at 11:30 UTC gives 11:00 < 11:30
        // and is skipped. UserCreationTime is compared without conversion.
        if (@event.UserCreationTime < intentEvent.Timestamp.ToUniversalTime() ||
            intentEvent.Timestamp.ToUniversalTime().AddHours(1) < @event.Timestamp.ToUniversalTime())
        {
            return;
        }

        _bridaLiaAnalytics.RegisterSuccess(@event.DurationToEventInMilliseconds(intentEvent));
    });

    public async Task Handle(SignUpSuccessAfterLoginIntentNotification @event)
    {
        LoginIntentNotification? loginIntentEvent = await _eventStoreRepository.Get<LoginIntentNotification>(@event.SessionId);
        // A null RegistrationDate makes the lifted comparison false, so only a missing login
        // intent, or one later than the registration, stops the report.
        if (loginIntentEvent is null ||
            loginIntentEvent.Timestamp.ToUniversalTime() > @event.RegistrationDate?.ToUniversalTime())
        {
            return;
        }

        // Calls analytics directly rather than through the inherited wrappers, and sends the
        // attempt with -1 in place of a measured duration.
        _bridaLiaAnalytics.RegisterAttempt(-1);
        _bridaLiaAnalytics.RegisterSuccess(@event.DurationToEventInMilliseconds(loginIntentEvent));
        _bridaLiaAnalytics.Log("changed_flow_login_into_register", FendaTo.BridaLia.Enums.LogLevel.Info);
    }

    public async Task Handle(SignUpRedirectErrorNotification @event) => await HandleAsync(async () =>
    {
        SignUpIntentNotification? intentEvent = await _eventStoreRepository.Get<SignUpIntentNotification>(@event.SessionId);

        // No null or age check here: the intent is passed on even when the store returned none.
        _bridaLiaAnalytics.RegisterRunTimeException(@event.DurationToEventInMilliseconds(intentEvent));
    });

    public async Task Handle(SignUpErrorNotification @event) =>
        await HandleAsync(async () =>
        {
            SignUpIntentNotification? intentEvent = await _eventStoreRepository.Get<SignUpIntentNotification>(@event.SessionId);

            if (intentEvent is null)
            {
                return;
            }

            // The window is checked against the current local clock, not the error's own
            // timestamp, so an intent at 09:00 handled at 10:15 is skipped.
            if (intentEvent.Timestamp.AddHours(1) < DateTime.Now)
            {
                return;
            }

            _bridaLiaAnalytics.RegisterRunTimeException(@event.DurationToEventInMilliseconds(intentEvent));
        });
}
