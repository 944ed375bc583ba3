/*
 * Turns login and sign-up flow notifications into analytics events. Intent notifications report an
 * attempt at once. Success and error notifications look up the earlier intent stored under the
 * same SessionId and report the time elapsed since that intent. User-driven steps are tagged
 * EventTrigger.User, and error outcomes are tagged EventTrigger.App.
 */
using System;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Onboarding;
using FendaTo.BridaLia.Enums;

namespace LorbeRel.Application.Services.Notifications.Analytics;

[Obsolete]
public class LoginFlowAnalyticsHandler : BaseAnalyticsHandler,
    IHandleMessage<SignUpIntentNotification>,
    IHandleMessage<LoginFlowSuccessNotification>,
    IHandleMessage<SignUpRedirectErrorNotification>,
    IHandleMessage<SignUpErrorNotification>,
    IHandleMessage<LoginIntentNotification>,
    IHandleMessage<LoginRedirectErrorNotification>,
    IHandleMessage<LoginErrorNotification>
{
    private readonly IEventStoreRepository _eventStoreRepository;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    /// <summary>
    /// The base class receives a callback that asks the event toggle config whether sign-up events
    /// are enabled.
    /// </summary>
    public LoginFlowAnalyticsHandler(IEventStoreRepository eventStoreRepository,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IFendatoEventToggleConfig fendatoEventToggleConfig)
        : base(async c => await fendatoEventToggleConfig.SignUpEventsEnabled(c))
    {
        _eventStoreRepository = eventStoreRepository;
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    public async Task Handle(SignUpIntentNotification notification)
    {
        // The duration here comes only from the notification itself, because no earlier event is
        // needed for an attempt.
        await Handle(() => { _bridaLiaAnalytics.RegisterAttempt(notification.DurationInMilliseconds(), EventTrigger.User); });
    }

    public async Task Handle(LoginFlowSuccessNotification notification)
    {
        await HandleAsync(async () =>
        {
            // Both intents are fetched, so a success can be matched to whichever flow the user
            // actually started.
            var signupIntent = await _eventStoreRepository.Get<SignUpIntentNotification>(notification.SessionId);
            var loginIntent = await _eventStoreRepository.Get<LoginIntentNotification>(notification.SessionId);

            // The branches are checked in order, so an intent that matches the action wins over
            // one that doesn't. Success is reported with the flag false when the intent matches
            // the action, and true when the user started one flow but ended in the other. If
            // neither intent is stored, or the action is some other value, nothing is reported.
            if (loginIntent is not null && notification.LoginAction == LoginAction.LoginExistingAccount)
            {
                _bridaLiaAnalytics.LoginSuccess(notification.DurationToEventInMilliseconds(loginIntent), EventTrigger.User, false);
            }
            else if (signupIntent is not null && notification.LoginAction == LoginAction.LoginNewAccount)
            {
                _bridaLiaAnalytics.RegisterSuccess(notification.DurationToEventInMilliseconds(signupIntent), EventTrigger.User, false);
            }
            else if (loginIntent is not null && notification.LoginAction == LoginAction.LoginNewAccount)
            {
                _bridaLiaAnalytics.RegisterSuccess(notification.DurationToEventInMilliseconds(loginIntent), EventTrigger.User, true);
            }
            else if (signupIntent is not null && notification.LoginAction == LoginAction.LoginExistingAccount)
            {
                _bridaLiaAnalytics.LoginSuccess(notification.DurationToEventInMilliseconds(signupIntent), EventTrigger.User, true);
            }
        });
    }

    public async Task Handle(LoginIntentNotification notification)
    {
        await Handle(() => { _bridaLiaAnalytics.LoginAttempt(notification.DurationInMilliseconds(), EventTrigger.User); });
    }

    public async Task Handle(SignUpRedirectErrorNotification notification)
    {
        await HandleAsync(async () =>
        {
            var signupIntent = await _eventStoreRepository.Get<SignUpIntentNotification>(notification.SessionId);
            _bridaLiaAnalytics.RegisterRunTimeException(notification.DurationToEventInMilliseconds(signupIntent), EventTrigger.App);
        });
    }

    public async Task Handle(SignUpErrorNotification notification)
    {
        await HandleAsync(async () =>
        {
            // Only new-account sign-up errors are reported, and the null-conditional check also
            // makes a null notification return early here.
            if (notification?.LoginAction != LoginAction.LoginNewAccount)
            {
                return;
            }

            var signupIntent = await _eventStoreRepository.Get<SignUpIntentNotification>(notification.SessionId);
            _bridaLiaAnalytics.RegisterRunTimeException(notification.DurationToEventInMilliseconds(signupIntent), EventTrigger.App);
        });
    }

    public async Task Handle(LoginRedirectErrorNotification notification)
    {
        await HandleAsync(async () =>
        {
            // Redirect errors and login errors both report a login runtime exception, measured
            // from the stored login intent.
            var loginIntent = await _eventStoreRepository.Get<LoginIntentNotification>(notification.SessionId);
            _bridaLiaAnalytics.LoginRunTimeException(notification.DurationToEventInMilliseconds(loginIntent), EventTrigger.App);
        });
    }

    public async Task Handle(LoginErrorNotification notification)
    {
        await HandleAsync(async () =>
        {
            var loginIntent = await _eventStoreRepository.Get<LoginIntentNotification>(notification.SessionId);
            _bridaLiaAnalytics.LoginRunTimeException(notification.DurationToEventInMilliseconds(loginIntent), EventTrigger.App);
        });
    }
}
