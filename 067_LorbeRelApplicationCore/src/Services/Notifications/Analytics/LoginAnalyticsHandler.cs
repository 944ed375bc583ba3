/*
 * Reports the login lifecycle to analytics, using a delegate to LoginEventsEnabled that is given
 * to the base handler. An intent is reported as a user-triggered attempt using its own duration.
 * Success, redirect error and error each read the LoginIntentNotification stored under the same
 * SessionId from the event store. They then report the duration from that intent to the outcome,
 * so the reported numbers depend on an intent having been stored for the session.
 */
using System.Threading.Tasks;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Login;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class LoginAnalyticsHandler
    : BaseAnalyticsHandler,
        IHandleMessage<LoginIntentNotification>,
        IHandleMessage<LoginSuccessNotification>,
        IHandleMessage<LoginRedirectErrorNotification>,
        IHandleMessage<LoginErrorNotification>
{
    private readonly IEventStoreRepository _eventStoreRepository;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public LoginAnalyticsHandler(IEventStoreRepository eventStoreRepository, IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.LoginEventsEnabled(c))
    {
        _eventStoreRepository = eventStoreRepository;
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// Needs no store lookup, so it uses the synchronous-action base.Handle overload without a
    /// token.
    /// </summary>
    public async Task Handle(LoginIntentNotification arg) => await base.Handle(() => _bridaLiaAnalytics.LoginAttempt(arg.DurationInMilliseconds(), EventTrigger.User));

    /// <summary>
    /// The store read must finish before the duration can be measured against the intent, hence
    /// HandleAsync.
    /// </summary>
    public async Task Handle(LoginSuccessNotification arg) => await base.HandleAsync(async () =>
    {
        var intentModel = await _eventStoreRepository.Get<LoginIntentNotification>(arg.SessionId);
        _bridaLiaAnalytics.LoginSuccess(arg.DurationToEventInMilliseconds(intentModel), EventTrigger.User);
    });

    public async Task Handle(LoginRedirectErrorNotification arg) => await base.HandleAsync(async () =>
    {
        var intentModel = await _eventStoreRepository.Get<LoginIntentNotification>(arg.SessionId);
        _bridaLiaAnalytics.LoginRunTimeException(arg.DurationToEventInMilliseconds(intentModel), EventTrigger.App);
    });

    /// <summary>
    /// Uses the same call as the redirect error: both report LoginRunTimeException with
    /// EventTrigger.App, so analytics does not tell the two apart.
    /// </summary>
    public async Task Handle(LoginErrorNotification arg) => await base.HandleAsync(async () =>
    {
        var intentModel = await _eventStoreRepository.Get<LoginIntentNotification>(arg.SessionId);
        _bridaLiaAnalytics.LoginRunTimeException(arg.DurationToEventInMilliseconds(intentModel), EventTrigger.App);
    });
}
