/*
 * Turns registration-related events into analytics calls on the injected analytics client. A
 * registration attempt is reported right away, with the time elapsed since the event's timestamp.
 * When an exchange token resolves, the oldest stored attempt from the repository decides what is
 * sent: success or run-time exception, timed from that attempt. Every send is wrapped in
 * base.Handle, whose base class gets a sign-up toggle callback from the constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using FendaTo.BridaLia.Enums;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class RegisterAnalyticsHandler : BaseAnalyticsHandler,
    IEventHandler<RegistrationAttempted>,
    IEventHandler<ExchangeTokenResolved>
{
    private readonly IBridaLiaAnalytics _melranexAnalytics;
    private readonly ILogger<LoginAnalyticsHandler> _logger;
    private readonly IAuthAttemptRepository _authAttemptRepository;

    public RegisterAnalyticsHandler(
        IBridaLiaAnalytics melranexAnalytics,
        ILogger<LoginAnalyticsHandler> logger,
        IAuthAttemptRepository authAttemptRepository,
        LorbeRel.Core.Interfaces.FeatureConfig.IFendatoEventToggleConfig fendatoEventToggleConfig)
        : base(async c => await fendatoEventToggleConfig.SignUpEventsEnabled(c))
    {
        _melranexAnalytics = melranexAnalytics;
        _logger = logger;
        _authAttemptRepository = authAttemptRepository;
    }

    public async Task Handle(RegistrationAttempted notification, CancellationToken token)
    {
        await base.Handle(() =>
        {
            // The duration is the rounded milliseconds from the event's timestamp to now in UTC.
            _melranexAnalytics.RegisterAttempt(CalculateDuration(notification.Timestamp), EventTrigger.USER_MANUAL_ATTEMPT);
        });
    }

    public async Task Handle(ExchangeTokenResolved notification, CancellationToken token)
    {
        // These two login actions return before the repository is read, so no analytics are sent
        // for them.
        if (notification.LoginAction is LoginAction.AUTHORIZE_ALREADY_AUTHORIZED or LoginAction.AUTHORIZE_EXISTING_OWNER)
        {
            return;
        }

        // The type of this attempt picks the branch, and its timestamp is where the measured
        // duration starts.
        var attempt = _authAttemptRepository.TakeOldestAttempt();

        if (attempt is RegistrationAttempted registerAttempt)
        {
            await base.Handle(() =>
            {
                SendRegisterAnalytics(
                notification.IsTokenResolveSuccess,
                CalculateDurationFromAttempt(notification.Timestamp, registerAttempt.Timestamp),
                EventTrigger.USER_MANUAL_ATTEMPT);
            });
        }
        else if (attempt is LoginAttempted loginAttempt)
        {
            await base.Handle(() =>
            {
                SendRegisterAnalytics(
                notification.IsTokenResolveSuccess,
                CalculateDurationFromAttempt(notification.Timestamp, loginAttempt.Timestamp),
                EventTrigger.USER_MANUAL_ATTEMPT,
                loginFlowAltered: true);
            });
        }
        else
        {
            // Reached when the repository returns neither attempt type, including null.
            _logger.LogWarning("Resolution of exchange token came without user login initiation");
        }
    }

    private void SendRegisterAnalytics(bool isSuccess, int duration, EventTrigger trigger, bool loginFlowAltered = false)
    {
        // A failure is reported as a run-time exception and does not carry the loginFlowAltered
        // flag.
        if (isSuccess)
        {
            _melranexAnalytics.RegisterSuccess(duration, trigger, loginFlowAltered);
        }
        else
        {
            _melranexAnalytics.RegisterRunTimeException(duration, trigger);
        }
    }

    private static int CalculateDuration(DateTimeOffset timestamp)
    {
        return (DateTime.UtcNow - timestamp).TotalMilisecondsRounded();
    }

    private int CalculateDurationFromAttempt(DateTimeOffset resolutionEventTimeStamp, DateTimeOffset attemptEvenTimeStamp)
    {
        // MinValue is the default of an unset DateTimeOffset. Both guards return 0 instead of a
        // meaningless or negative duration. For example, an attempt at 10:00:00.000 and a
        // resolution at 10:00:01.250 give 1250.
        if (attemptEvenTimeStamp == DateTimeOffset.MinValue)
        {
            _logger.LogWarning("No attempt was issued before the resolution.");
            return 0;
        }
        if (resolutionEventTimeStamp < attemptEvenTimeStamp)
        {
            _logger.LogWarning("Resolution came sooner than attempt issued.");
            return 0;
        }

        return (resolutionEventTimeStamp - attemptEvenTimeStamp).TotalMilisecondsRounded();
    }
}
