/*
 * Reports timing and outcome analytics for login, sign-up and token renewal, plus named developer
 * events from the login screen. Attempt events report their age when handled. Resolution events
 * take the oldest stored attempt from the auth-attempt repository, which AuthAttemptsHandler
 * fills, and report the milliseconds between the two timestamps as a success or as a runtime
 * exception with a code. When no fitting attempt is stored, failures report int.MaxValue as the
 * duration and log a warning. Most reports pass through the base toggle gate, but the fallback
 * branches and several log calls run outside it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using BridaLia.Package.Interfaces;
using FendaTo.BridaLia.Enums;
using ExceptionCodes = BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public partial class LoginAnalyticsHandler : BaseAnalyticsHandler, IEventHandler<LoginAttempted>,
    IEventHandler<LoginFlowInitialUrlIssue>, IEventHandler<LoginFlowBrowserIssue>, IEventHandler<ExchangeTokenSetError>,
    IEventHandler<ExchangeTokenResolved>,
    IEventHandler<KillSwitchDisableResultDevEvent>, IEventHandler<KillSwitchInLoginScreenVisibilityResultDevEvent>,
    IEventHandler<NoInternetCheckExecutedDevEvent>,
    IEventHandler<LoginPageOpenedDevEvent>, IEventHandler<LoginPageOpenFailedDevEvent>, IEventHandler<FailedToGetInitialLoginUrlDevEvent>
{
    /// <summary>
    /// Analytics sink for every report in this class, gated or not.
    /// </summary>
    private readonly IBridaLiaAnalytics _melranexAnalytics;
    private readonly ILogger<LoginAnalyticsHandler> _logger;
    /// <summary>
    /// Shared with AuthAttemptsHandler, which clears it and stores each new attempt; every
    /// resolution path here takes one entry from it.
    /// </summary>
    private readonly IAuthAttemptRepository _authAttemptRepository;
    /// <summary>
    /// Receives the token renewal date when a renewal completes.
    /// </summary>
    private readonly IBridaLiaContext _applicationContext;

    public async Task Handle(LoginAttempted notification, CancellationToken token)
    {
        await Handle(() =>
        {
            _melranexAnalytics.LogInfo("login_attempt_user");
            // Duration here is the event's age when handled, measured against the current UTC
            // clock, not against a stored attempt.
            _melranexAnalytics.LoginAttempt(CalculateDuration(notification.Timestamp), EventTrigger.Login);
        }, token);
    }

    public async Task Handle(LoginFlowInitialUrlIssue notification, CancellationToken cancellationToken)
    {
        // The is pattern rejects null, so an empty repository and a non-TimestampedAuthEvent entry
        // both fall to the else branch; the take happens before the gate is checked, even when app
        // events are disabled.
        if (_authAttemptRepository.TakeOldestAttempt() is TimestampedAuthEvent authEvent)
        {
            await Handle(() =>
            {
                SendLoginFailureAnalytics(CalculateDuration(notification.Timestamp, authEvent.Timestamp), EventTrigger.Login,
                    ExceptionCodes.LoginAndRegisterExceptionCode.InitialUrlOpeningTimeout);
            },
            cancellationToken);
        }
        else
        {
            // This fallback runs outside the gate, so it reports even with app events disabled,
            // using int.MaxValue in place of a measurable duration.
            _melranexAnalytics.LogInfo("login_attempt_resolve_failure");
            _melranexAnalytics.LoginRunTimeException(int.MaxValue, EventTrigger.Login,
                ExceptionCodes.LoginAndRegisterExceptionCode.InitialUrlOpeningTimeout);
            _logger.LogWarning("There was no attempt for this resolution of exchange token.");
        }
    }

    public async Task Handle(LoginFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        // Same pairing as the initial-URL case, with the browser-opening timeout code.
        if (_authAttemptRepository.TakeOldestAttempt() is TimestampedAuthEvent authEvent)
        {
            await Handle(() =>
            {
                SendLoginFailureAnalytics(CalculateDuration(notification.Timestamp, authEvent.Timestamp),
                    EventTrigger.Login, ExceptionCodes.LoginAndRegisterExceptionCode.BrowserOpeningTimeout);
            },
            cancellationToken);
        }
        else
        {
            _melranexAnalytics.LogInfo("login_attempt_resolve_failure");
            _melranexAnalytics.LoginRunTimeException(int.MaxValue, EventTrigger.Login,
                ExceptionCodes.LoginAndRegisterExceptionCode.BrowserOpeningTimeout);
            _logger.LogWarning("There was no attempt for this resolution of exchange token.");
        }
    }

    public async Task Handle(ExchangeTokenSetError notification, CancellationToken cancellationToken)
    {
        // Using a switch because this is so similar to initial url failure, and it is not quite possible to trigger it
        // through login and register screens
        switch (notification.LoginAction)
        {
            // SocialAuth and CheckEmail return before the repository is touched, so any stored
            // attempt stays available for a later resolution event.
            case LoginAction.SocialAuth:
            case LoginAction.CheckEmail:
                return;
        }

        // Overload resolution picks the ExchangeTokenSetError version, which reports
        // EmailConfirmTokenUsed.
        await SendExchangeTokenFailureAnalytics(notification, cancellationToken);
    }

    public async Task Handle(ExchangeTokenResolved notification, CancellationToken token)
    {
        // Using a switch because this is so similar to initial url failure, and it is not quite possible to trigger it
        // through login and register screens
        switch (notification.LoginAction)
        {
            case LoginAction.SocialAuth:
            case LoginAction.CheckEmail:
                return;
        }

        // The success and failure LogInfo calls sit outside the gate; only the paired timing
        // reports are gated.
        if (notification.IsTokenResolveSuccess)
        {
            _melranexAnalytics.LogInfo("login_exchange_token_resolved_success");
            await SendExchangeTokenSuccessAnalytics(notification, token);
        }
        else
        {
            _melranexAnalytics.LogInfo("login_exchange_token_resolved_failure");
            await SendExchangeTokenFailureAnalytics(notification, token);
        }
    }

    // notifications from daemon end up here
    private async Task Handle(TokenRenewalInitiated notification)
    {
        // Renewal starts use the default cancellation token and the DaemonWebsocket trigger, so
        // they are logged as app attempts, not user attempts.
        await Handle(() =>
        {
            _melranexAnalytics.LogInfo("login_attempt_app");
            _melranexAnalytics.LoginAttempt(CalculateDuration(notification.Timestamp), EventTrigger.DaemonWebsocket);
        });
    }

    // notifications from daemon end up here
    private async Task Handle(TokenUpdated notification)
    {
        // Only a TokenRenewalInitiated entry counts as the matching attempt; a stored
        // LoginAttempted or SignUpAttempted leads to the warning instead.
        if(_authAttemptRepository.TakeOldestAttempt() is TokenRenewalInitiated tokenRenewalInitiated)
        {
            // The renew date is stored as whole Unix seconds before the analytics gate is checked
            // and independently of it.
            _applicationContext.CurrentStateTokenRenewDate((int)notification.Timestamp.ToUnixTimeSeconds());
            await Handle(() =>
            {
                SendLoginSuccessAnalytics(
                    CalculateDuration(notification.Timestamp, tokenRenewalInitiated.Timestamp),
                    EventTrigger.DaemonWebsocket);
            });
        }
        else
        {
            _logger.LogWarning("Resolution of token renewal came without token renewal initiation.");
        }
    }

    // notifications from daemon end up here
    private async Task Handle(TokenRenewalFailed notification)
    {
        // No code is passed, so the failure uses GeneralValue.
        if(_authAttemptRepository.TakeOldestAttempt() is TokenRenewalInitiated tokenRenewalInitiated)
        {
            await Handle(() =>
            {
                SendLoginFailureAnalytics(
                    CalculateDuration(notification.Timestamp, tokenRenewalInitiated.Timestamp),
                    EventTrigger.DaemonWebsocket);
            });
        }
        else
        {
            _logger.LogWarning("Resolution of token renewal came without token renewal initiation.");
        }
    }

    private async Task SendExchangeTokenFailureAnalytics(ExchangeTokenResolved notification, CancellationToken token)
    {
        // Failed resolutions report ExchangeTokenResolveTimeout, with timing taken as the
        // resolution timestamp minus the attempt timestamp.
        if (_authAttemptRepository.TakeOldestAttempt() is TimestampedAuthEvent authEvent)
        {
            await Handle(() =>
            {
                SendLoginFailureAnalytics(CalculateDuration(notification.Timestamp, authEvent.Timestamp),
                    EventTrigger.Login, ExceptionCodes.LoginAndRegisterExceptionCode.ExchangeTokenResolveTimeout);
            }, token);
        }
        else
        {
            _melranexAnalytics.LogInfo("login_attempt_resolve_failure");
            _melranexAnalytics.LoginRunTimeException(int.MaxValue, EventTrigger.Login,
                ExceptionCodes.LoginAndRegisterExceptionCode.ExchangeTokenResolveTimeout);
            _logger.LogWarning("There was no attempt for this resolution of exchange token.");
        }
    }

    private async Task SendExchangeTokenFailureAnalytics(ExchangeTokenSetError notification, CancellationToken token)
    {
        // Differs from the ExchangeTokenResolved overload in its EmailConfirmTokenUsed code and in
        // skipping the resolve-failure info event on the fallback path.
        if (_authAttemptRepository.TakeOldestAttempt() is TimestampedAuthEvent authEvent)
        {
            await Handle(() =>
            {
                SendLoginFailureAnalytics(CalculateDuration(notification.Timestamp, authEvent.Timestamp),
                    EventTrigger.Login, ExceptionCodes.LoginAndRegisterExceptionCode.EmailConfirmTokenUsed);
            }, token);
        }
        else
        {
            _melranexAnalytics.LoginRunTimeException(int.MaxValue, EventTrigger.Login,
                ExceptionCodes.LoginAndRegisterExceptionCode.EmailConfirmTokenUsed);
            _logger.LogWarning("Same exchange token was already set");
        }
    }

    private async Task SendExchangeTokenSuccessAnalytics(ExchangeTokenResolved notification, CancellationToken token)
    {
        // Matching on the concrete attempt type decides the report. A login gives a plain success
        // and a sign-up sets loginFlowAltered. Anything else, including null or a renewal start,
        // reports only the failure info event and a warning.
        switch (_authAttemptRepository.TakeOldestAttempt())
        {
            case LoginAttempted loginAttempted:
                await Handle(() =>
                {
                    SendLoginSuccessAnalytics(
                        CalculateDuration(notification.Timestamp, loginAttempted.Timestamp),
                        EventTrigger.Login);
                }, token);
                break;
            case SignUpAttempted signUpAttempted:
                await Handle(() =>
                {
                    SendLoginSuccessAnalytics(
                        CalculateDuration(notification.Timestamp, signUpAttempted.Timestamp),
                        EventTrigger.Login,
                        loginFlowAltered: true);
                }, token);
                break;
            default:
                _melranexAnalytics.LogInfo("login_attempt_resolve_failure");
                _logger.LogWarning("There was no attempt for this resolution of exchange token.");
                break;
        }
    }

    private void SendLoginSuccessAnalytics(
        int duration,
        EventTrigger trigger,
        bool loginFlowAltered = false)
    {
        // Any trigger other than DaemonWebsocket is labelled as a user login.
        _melranexAnalytics.LogInfo(trigger == EventTrigger.DaemonWebsocket
                ? "login_success_app"
                : "login_success_user");
        _melranexAnalytics.LoginSuccess(duration, trigger, loginFlowAltered);
    }

    private void SendLoginFailureAnalytics(
        int duration,
        EventTrigger trigger,
        ExceptionCodes.LoginAndRegisterExceptionCode errorCode = ExceptionCodes.LoginAndRegisterExceptionCode.GeneralValue)
    {
        // Same labelling as the success path; the error code defaults to GeneralValue when a
        // caller passes none.
        _melranexAnalytics.LogInfo(trigger == EventTrigger.DaemonWebsocket
                ? "login_failure_app"
                : "login_failure_user");
        _melranexAnalytics.LoginRunTimeException(duration, trigger, errorCode);
    }

    private static int CalculateDuration(DateTimeOffset timestamp)
    {
        // For an event stamped 1.5 seconds before now this yields about 1500.
        return (DateTimeOffset.UtcNow - timestamp).TotalMilisecondsRounded();
    }

    private int CalculateDuration(DateTimeOffset resolutionEventTimeStamp, DateTimeOffset attemptEvenTimeStamp)
    {
        // If user spam logs in, no auth attempts are set
        if (attemptEvenTimeStamp == DateTimeOffset.MinValue)
        {
            _logger.LogWarning("No attempt was issued before the resolution.");
            return 0;
        }

        // Example: an attempt at T and a resolution at T plus 2.3 seconds give about 2300, and
        // equal stamps give 0 here; a resolution earlier than its attempt falls through to the
        // warning and also gives 0.
        if (resolutionEventTimeStamp >= attemptEvenTimeStamp)
        {
            return (resolutionEventTimeStamp - attemptEvenTimeStamp).TotalMilisecondsRounded();
        }

        _logger.LogWarning("Resolution came sooner than attempt issued.");
        return 0;
    }

    public async Task Handle(FailedToGetInitialLoginUrlDevEvent notification, CancellationToken cancellationToken)
    {
        // The info log is written before the gate and regardless of it; only the analytics event
        // is gated.
        _logger.LogInformation("FailedToGetInitialLoginUrlDevEvent notification received");
        // The event name embeds ResultType's string form, so each result value becomes its own
        // analytics event name.
        await Handle(() => _melranexAnalytics.LogInfo($"login_initial_url_failure_user_{notification.ResultType}"), cancellationToken);
    }
    
    public async Task Handle(LoginPageOpenedDevEvent notification, CancellationToken cancellationToken)
    {
        _logger.LogInformation("LoginPageOpenedDevEvent notification received");
        await Handle(() => _melranexAnalytics.LogInfo("login_page_opened"), cancellationToken);
    }
    
    public async Task Handle(LoginPageOpenFailedDevEvent notification, CancellationToken cancellationToken)
    {
        _logger.LogInformation("LoginPageOpenFailedDevEvent notification received");
        await Handle(() => _melranexAnalytics.LogInfo("login_page_failed_to_open"), cancellationToken);
    }
    
    public async Task Handle(NoInternetCheckExecutedDevEvent notification, CancellationToken cancellationToken)
    {
        await Handle(() =>
        {
            // Both the log line and the analytics event sit inside the gate; bool interpolation
            // renders InternetDetected as True or False, giving a suffix such as
            // __internet_detected_False.
            var analyticsEvent = $"login_initial_url_failure_user_{notification.OriginalResultType}__internet_detected_{notification.InternetDetected}";
            _logger.LogInformation(analyticsEvent);
            _melranexAnalytics.LogInfo(analyticsEvent);
        }, cancellationToken);
    }

    public async Task Handle(KillSwitchInLoginScreenVisibilityResultDevEvent notification, CancellationToken cancellationToken)
    {
        // The structured template fills {showed} with visible or hidden; this log is not gated.
        _logger.LogInformation(
            "Login screen with kill switch toggle {showed}",
           notification.ShowKillSwitchDisabledForLoginControl ? "visible" : "hidden");
        await Handle(() => _melranexAnalytics.LogInfo($"login_screen_with_killswitch_toggle_{(notification.ShowKillSwitchDisabledForLoginControl ? "visible" : "hidden")}"), cancellationToken);
    }
    
    public async Task Handle(KillSwitchDisableResultDevEvent notification, CancellationToken cancellationToken)
    {
        await Handle(
            () =>
            {
                // WasDisabled is three-valued: null means not applicable, true means success and
                // false means failure.
                if (notification.WasDisabled == null)
                {
                    _melranexAnalytics.LogInfo("login_KillSwitch_disabling_not_applicable");
                    return;
                }

                // GetValueOrDefault only unwraps here, since null has already returned; for
                // example, true with IsKillSwitchLite gives
                // login_KillSwitch_lite_disabling_success.
                _melranexAnalytics.LogInfo(notification.WasDisabled.GetValueOrDefault(false)
                    ? $"login_KillSwitch{(notification.IsKillSwitchLite ? "_lite" : "")}_disabling_success"
                    : $"login_KillSwitch{(notification.IsKillSwitchLite ? "_lite" : "")}_disabling_failure");
            }, cancellationToken);
    }
}
