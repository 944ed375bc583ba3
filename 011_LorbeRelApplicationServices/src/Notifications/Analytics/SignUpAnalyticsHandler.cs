/*
 * Records sign-up analytics from in-process events. Each resolution event is paired with the
 * oldest stored auth attempt from the attempt repository, and the gap between them becomes a
 * duration in milliseconds. SignUpAttempted instead measures from its own timestamp to now. The
 * initial-URL and browser issues and the exchange-token events take an attempt and report a
 * failure with an exception code, or a success. The base class receives the sign-up events toggle
 * as a delegate and runs the lambdas passed to its Handle method. Some analytics calls on paths
 * where no attempt is found go straight to analytics, outside that wrapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using LorbeRel.Core.Interfaces.Analytics;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using FendaTo.BridaLia.Enums;
using ExceptionCodes = BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class SignUpAnalyticsHandler
    : BaseAnalyticsHandler,
        IEventHandler<SignUpAttempted>,
        IEventHandler<SignUpFlowInitialUrlIssue>,
        IEventHandler<SignUpFlowBrowserIssue>,
        IEventHandler<ExchangeTokenSetError>,
        IEventHandler<ExchangeTokenResolved>,
        IEventHandler<SignUpPageOpenedDevEvent>,
        IEventHandler<SignUpPageOpenFailedDevEvent>
{
    private readonly IBridaLiaAnalytics _melranexAnalytics;
    private readonly ILogger<LoginAnalyticsHandler> _logger;
    private readonly IAuthAttemptRepository _authAttemptRepository;

    public SignUpAnalyticsHandler(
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

    public async Task Handle(SignUpAttempted notification, CancellationToken token)
    {
        // The duration runs from the event's timestamp to the current UTC time, not against a
        // stored attempt.
        await Handle(() =>
            {
                _melranexAnalytics.LogInfo("signup_attempt");
                _melranexAnalytics.RegisterAttempt(CalculateDuration(notification.Timestamp), EventTrigger.User);
            },
            token
        );
    }

    public async Task Handle(SignUpFlowInitialUrlIssue notification, CancellationToken cancellationToken)
    {
        // When the oldest attempt is not a TimestampedAuthEvent, the exception is still
        // registered, with duration int.MaxValue. This call is made directly rather than through
        // the base Handle wrapper.
        if (_authAttemptRepository.TakeOldestAttempt() is not TimestampedAuthEvent authEvent)
        {
            _melranexAnalytics.LogInfo("login_attempt_resolve_failure");
            _melranexAnalytics.RegisterRunTimeException(
                int.MaxValue,
                EventTrigger.User,
                ExceptionCodes.LoginAndRegisterExceptionCode.SIGN_UP_FLOW_INITIAL_URL_ISSUE
            );
            _logger.LogWarning("There was no attempt for this resolution of exchange token.");
            return;
        }

        // Duration here is the issue's timestamp minus the taken attempt's timestamp, computed by
        // the two-argument CalculateDuration.
        await Handle(() =>
            {
                SendSignUpFailureAnalytics(
                    CalculateDuration(notification.Timestamp, authEvent.Timestamp),
                    EventTrigger.User,
                    ExceptionCodes.LoginAndRegisterExceptionCode.SIGN_UP_FLOW_INITIAL_URL_ISSUE
                );
            },
            cancellationToken
        );
    }

    public async Task Handle(SignUpFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        // This follows the same no-attempt handling as the initial-URL issue, but with the
        // browser-issue exception code.
        if (_authAttemptRepository.TakeOldestAttempt() is not TimestampedAuthEvent authEvent)
        {
            _melranexAnalytics.LogInfo("login_attempt_resolve_failure");
            _melranexAnalytics.RegisterRunTimeException(
                int.MaxValue,
                EventTrigger.User,
                ExceptionCodes.LoginAndRegisterExceptionCode.SIGN_UP_FLOW_BROWSER_ISSUE
            );
            _logger.LogWarning("There was no attempt for this resolution of exchange token.");
            return;
        }

        await Handle(() =>
            {
                SendSignUpFailureAnalytics(
                    CalculateDuration(notification.Timestamp, authEvent.Timestamp),
                    EventTrigger.User,
                    ExceptionCodes.LoginAndRegisterExceptionCode.SIGN_UP_FLOW_BROWSER_ISSUE
                );
            },
            cancellationToken
        );
    }

    public async Task Handle(ExchangeTokenSetError notification, CancellationToken cancellationToken)
    {
        // Only sign up actions are interested
        if (
            notification.LoginAction is LoginAction.SignIn
                or LoginAction.Reauthenticate
        )
        {
            return;
        }

        // Every other LoginAction value reaches this point, and the analytics log line is written
        // before any attempt is taken.
        _melranexAnalytics.LogInfo("login_exchange_token_resolved_failure");
        await SendExchangeTokenFailureAnalytics(notification, cancellationToken);
    }

    public async Task Handle(ExchangeTokenResolved notification, CancellationToken token)
    {
        // Only sign up actions are interested
        if (
            notification.LoginAction is LoginAction.SignIn
                or LoginAction.Reauthenticate
        )
        {
            return;
        }

        // A resolved event goes down the success or failure path according to
        // IsTokenResolveSuccess. Each path takes one attempt from the repository.
        if (notification.IsTokenResolveSuccess)
        {
            _melranexAnalytics.LogInfo("signup_exchange_token_resolved_success");
            await SendExchangeTokenSuccessAnalytics(notification, token);
        }
        else
        {
            _melranexAnalytics.LogInfo("signup_exchange_token_resolved_failure");
            await SendExchangeTokenFailureAnalytics(notification, token);
        }
    }

    /// <summary>
    /// This overload serves ExchangeTokenResolved failures. Without an attempt, it registers the
    /// exception with int.MaxValue and also logs "signup_attempt_resolve_failure".
    /// </summary>
    private async Task SendExchangeTokenFailureAnalytics(
        ExchangeTokenResolved notification,
        CancellationToken token
    )
    {
        if (
            _authAttemptRepository.TakeOldestAttempt() is not TimestampedAuthEvent signUpAttempted
        )
        {
            _logger.LogWarning(
                "There was no attempt for this resolution of exchange token."
            );
            _melranexAnalytics.RegisterRunTimeException(
                int.MaxValue,
                EventTrigger.User,
                ExceptionCodes.LoginAndRegisterExceptionCode.EXCHANGE_TOKEN_RESOLVED_FAILED
            );
            _melranexAnalytics.LogInfo("signup_attempt_resolve_failure");
            return;
        }

        await Handle(() =>
            {
                SendSignUpFailureAnalytics(
                    CalculateDuration(
                        notification.Timestamp,
                        signUpAttempted.Timestamp
                    ),
                    EventTrigger.User,
                    ExceptionCodes
                        .LoginAndRegisterExceptionCode
                        .EXCHANGE_TOKEN_RESOLVED_FAILED
                );
            },
            token
        );
    }

    /// <summary>
    /// This overload serves ExchangeTokenSetError. It has the same shape as the resolved-failure
    /// overload but uses the set-failed code and writes no extra info log when no attempt is found.
    /// </summary>
    private async Task SendExchangeTokenFailureAnalytics(
        ExchangeTokenSetError notification,
        CancellationToken token
    )
    {
        if (
            _authAttemptRepository.TakeOldestAttempt() is not TimestampedAuthEvent signUpAttempted
        )
        {
            _logger.LogWarning(
                "There was no attempt for this resolution of exchange token."
            );
            _melranexAnalytics.RegisterRunTimeException(
                int.MaxValue,
                EventTrigger.User,
                ExceptionCodes.LoginAndRegisterExceptionCode.EXCHANGE_TOKEN_SET_FAILED
            );

            return;
        }

        await Handle(() =>
            {
                SendSignUpFailureAnalytics(
                    CalculateDuration(
                        notification.Timestamp,
                        signUpAttempted.Timestamp
                    ),
                    EventTrigger.User,
                    ExceptionCodes.LoginAndRegisterExceptionCode.EXCHANGE_TOKEN_SET_FAILED
                );
            },
            token
        );
    }

    private async Task SendExchangeTokenSuccessAnalytics(
        ExchangeTokenResolved notification,
        CancellationToken token
    )
    {
        // Unlike the failure paths, success needs the concrete attempt type. A SignUpAttempted
        // reports a plain success. A LoginAttempted reports success with loginFlowAltered set to
        // true. Any other result, including null, registers nothing beyond the log.
        var lastAttempt = _authAttemptRepository.TakeOldestAttempt();
        if (lastAttempt is SignUpAttempted signUpAttempted)
        {
            await Handle(() =>
                {
                    SendSignUpSuccessAnalytics(
                        CalculateDuration(
                            notification.Timestamp,
                            signUpAttempted.Timestamp
                        ),
                        EventTrigger.User
                    );
                },
                token
            );
        }
        else if (lastAttempt is LoginAttempted loginAttempted)
        {
            await Handle(() =>
                {
                    SendSignUpSuccessAnalytics(
                        CalculateDuration(
                            notification.Timestamp,
                            loginAttempted.Timestamp
                        ),
                        EventTrigger.User,
                        true
                    );
                },
                token
            );
        }
        else
        {
            _logger.LogWarning(
                "There was no attempt for this resolution of exchange token."
            );
            _melranexAnalytics.LogInfo("signup_attempt_resolve_failure");
        }
    }

    private void SendSignUpFailureAnalytics(
        int duration,
        EventTrigger trigger,
        ExceptionCodes.LoginAndRegisterExceptionCode errorCode = (ExceptionCodes.LoginAndRegisterExceptionCode)(-1)
    )
    {
        _melranexAnalytics.LogInfo("signup_failure_user");
        _melranexAnalytics.RegisterRunTimeException(duration, trigger, errorCode);
    }

    private void SendSignUpSuccessAnalytics(
        int duration,
        EventTrigger trigger,
        bool loginFlowAltered = false
    )
    {
        _melranexAnalytics.LogInfo("signup_success_user");
        _melranexAnalytics.RegisterSuccess(duration, trigger, loginFlowAltered);
    }

    /// <summary>
    /// The elapsed time is rounded to milliseconds by the extension, so a timestamp 1.5 seconds ago
    /// yields about 1500.
    /// </summary>
    private static int CalculateDuration(DateTimeOffset timestamp)
    {
        TimeSpan timeElapsed = DateTimeOffset.UtcNow - timestamp;
        return timeElapsed.TotalMilisecondsRounded();
    }

    private int CalculateDuration(
        DateTimeOffset resolutionEventTimeStamp,
        DateTimeOffset attemptEvenTimeStamp
    )
    {
        // An attempt timestamp of DateTimeOffset.MinValue is treated as no attempt and gives 0.
        if (attemptEvenTimeStamp == DateTimeOffset.MinValue)
        {
            _logger.LogWarning("No attempt was issued before the resolution.");
            return 0;
        }

        // For an attempt at 10:00:00.000 and a resolution at 10:00:02.250 the result is 2250. With
        // the two times reversed, the result is 0 and a warning is logged.
        if (resolutionEventTimeStamp >= attemptEvenTimeStamp)
        {
            TimeSpan timeElapsed = resolutionEventTimeStamp - attemptEvenTimeStamp;
            return timeElapsed.TotalMilisecondsRounded();
        }

        _logger.LogWarning("Resolution came sooner than attempt issued.");
        return 0;
    }

    public async Task Handle(
        SignUpPageOpenedDevEvent notification,
        CancellationToken cancellationToken
    )
    {
        // The local log line is written on every call. The analytics event is sent through the
        // base Handle wrapper.
        _logger.LogInformation("SignUpPageOpenedDevEvent notification received");
        await Handle(() =>
            {
                _melranexAnalytics.LogInfo("signup_page_opened");
            },
            cancellationToken
        );
    }

    public async Task Handle(
        SignUpPageOpenFailedDevEvent notification,
        CancellationToken cancellationToken
    )
    {
        // This mirrors the page-opened handler, sending only the failed-to-open analytics key.
        _logger.LogInformation("SignUpPageOpenFailedDevEvent notification received");
        await Handle(() =>
            {
                _melranexAnalytics.LogInfo("signup_page_failed_to_open");
            },
            cancellationToken
        );
    }
}
