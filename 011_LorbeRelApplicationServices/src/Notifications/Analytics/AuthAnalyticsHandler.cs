/*
 * Turns login and sign-up events into analytics reports. Attempt events are stored in an
 * auth-attempt repository and reported with their age. Later success or failure events fetch the
 * last attempt to report how long the flow took, and whether it ended in the other mode. A login
 * action from a deep link is kept in a field between events and helps decide the mode. After a
 * result is reported, any login or sign-up attempt the repository still returns is reported as a
 * user interrupt.
 */
using Microsoft.Extensions.Logging;
using MediatR;
using FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;
using FendaTo.BridaLia.Enums;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using ExceptionCodes = BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

/// <summary>
/// One instance answers fifteen event types. The state for a flow is split between the repository,
/// which holds attempts, and the _loginAction field, so correct reports depend on related events
/// reaching handlers that share both.
/// </summary>
public class AuthAnalyticsHandler : IEventHandler<SignUpAttempted>,
    IEventHandler<LoginAttempted>,
    IEventHandler<DeepLinkLoginActionReturned>,
    IEventHandler<AuthSuccess>,
    IEventHandler<SignUpFlowInitialUrlIssue>,
    IEventHandler<SignUpFlowBrowserIssue>,
    IEventHandler<LoginFlowInitialUrlIssue>,
    IEventHandler<LoginFlowBrowserIssue>,
    IEventHandler<ExchangeTokenSetError>,
    IEventHandler<ExchangeTokenNullOrEmpty>,
    IEventHandler<ExchangeTokenResolutionFailure>,
    IEventHandler<AccountAuthenticationFailure>,
    IEventHandler<DeepLinkStatusEmptyOrNull>,
    IEventHandler<DeepLinkUrlExpiredIssue>,
    IEventHandler<FailedToGetCurrentUserData>
{
    /// <summary>
    /// Receives every attempt, success, failure and interrupt report; each report carries a
    /// duration in milliseconds, or int.MaxValue when no attempt could be found.
    /// </summary>
    private readonly IBridaLiaAnalytics _melranexAnalytics;
    private readonly ILogger<AuthAnalyticsHandler> _logger;
    /// <summary>
    /// Holds the pending login and sign-up attempts; the Take methods fetch them when a flow
    /// resolves, and Set methods store them when a flow starts.
    /// </summary>
    private readonly IAuthAttemptRepository _authAttemptRepository;
    /// <summary>
    /// Used only when a deep-link failure event arrives with an Unset login action.
    /// </summary>
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Set only by DeepLinkLoginActionReturned. It is read by the success path, the failure helpers
    /// and FailedToGetCurrentUserData, and is put back to Unset after every success. Until the
    /// first deep link it holds the enum's default value.
    /// </summary>
    private LoginAction _loginAction;
    
    public AuthAnalyticsHandler(IBridaLiaAnalytics melranexAnalytics,
        ILogger<AuthAnalyticsHandler> logger,
        IAuthAttemptRepository authAttemptRepository,
        IDeveloperAnalytics developerAnalytics)
    {
        _melranexAnalytics = melranexAnalytics;
        _logger = logger;
        _authAttemptRepository = authAttemptRepository;
        _developerAnalytics = developerAnalytics;
    }
    
    public Task Handle(LoginAttempted notification, CancellationToken token)
    {
        // Runs before SetLoginAttempt, so the attempt fetched here can't be the one stored on the
        // next line. An earlier, still open login attempt is reported as a user interrupt, timed
        // from that attempt to this new one.
        HandleLoginAttemptCloseLoginMode(notification);
        _authAttemptRepository.SetLoginAttempt(notification);
        // The one-argument CalculateDuration measures from the event's timestamp to now, so this
        // reports how old the attempt was when handled, not how long a flow took.
        _melranexAnalytics.LoginAttempt(CalculateDuration(notification.Timestamp), EventTrigger.BroadApp);
        return Task.CompletedTask;
    }

    public Task Handle(SignUpAttempted notification, CancellationToken token)
    {
        // Same order as the login handler: close an earlier sign-up attempt as an interrupt first,
        // then store the new one.
        HandleSignUpAttemptCloseSignUpMode(notification);
        _authAttemptRepository.SetSignUpAttempt(notification);
        _melranexAnalytics.RegisterAttempt(CalculateDuration(notification.Timestamp), EventTrigger.BroadApp);
        return Task.CompletedTask;
    }

    public Task Handle(DeepLinkLoginActionReturned notification, CancellationToken cancellationToken)
    {
        // Only stores the action; nothing is reported until a later success or failure event reads
        // it.
        _loginAction = notification.LoginAction;
        return Task.CompletedTask;
    }

    public Task Handle(AuthSuccess notification, CancellationToken token)
    {
        // The mode reported depends on both the last stored attempt and _loginAction, which
        // SendSuccessAnalytics resets afterwards.
        return SendSuccessAnalytics(notification);
    }
    
    /// <summary>
    /// The four flow-issue handlers choose login or register from the event type alone and ignore
    /// any login action.
    /// </summary>
    public Task Handle(SignUpFlowInitialUrlIssue notification, CancellationToken cancellationToken)
    {
        return SendRegisterFailureAnalytics(notification,
            ExceptionCodes.LoginAndRegisterExceptionCode.FLOW_INIT_URL_RETRIEVAL_FAILURE,
            "url retrieval failure resolution.");
    }
    
    public Task Handle(SignUpFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        return SendRegisterFailureAnalytics(notification,
            ExceptionCodes.LoginAndRegisterExceptionCode.RUN_IN_DEFAULT_BROWSER, "opening browser failure");
    }
    
    public Task Handle(LoginFlowInitialUrlIssue notification, CancellationToken cancellationToken)
    {
        return SendLoginFailureAnalytics(notification,
            ExceptionCodes.LoginAndRegisterExceptionCode.FLOW_INIT_URL_RETRIEVAL_FAILURE,
            "url retrieval failure resolution.");
    }
    
    public Task Handle(LoginFlowBrowserIssue notification, CancellationToken cancellationToken)
    {
        return SendLoginFailureAnalytics(notification,
            ExceptionCodes.LoginAndRegisterExceptionCode.RUN_IN_DEFAULT_BROWSER, "opening browser failure");
    }
    
    public Task Handle(ExchangeTokenSetError notification, CancellationToken cancellationToken)
    {
        // The six deep-link failure handlers share this shape: they read the event's own
        // LoginAction, not the field. An Unset action is logged and sent as a developer event,
        // then still reported as a login failure, because only DeepLinkBasedRegister selects the
        // register path.
        if (notification.LoginAction == LoginAction.Unset)
        {
            _logger.LogWarning(
                "Exchange token set error without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_exchange_token_failed_to_set", LogLevel.Information);
        }

        // Both branches use the same exception code; only the login versus register report
        // differs.
        return notification.LoginAction != LoginAction.DeepLinkBasedRegister
            ? SendLoginFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.EXCHANGE_TOKEN_WITH_SAME_ACCOUNT,
                "same exchange token being set resolution")
            : SendRegisterFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.EXCHANGE_TOKEN_WITH_SAME_ACCOUNT,
                "same exchange token being set resolution");
    }

    public Task Handle(ExchangeTokenNullOrEmpty notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.Unset)
        {
            _logger.LogWarning(
                "Exchange token missing without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_deeplink_with_empty_token", LogLevel.Information);
        }

        return notification.LoginAction != LoginAction.DeepLinkBasedRegister
            ? SendLoginFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.EMPTY_OR_NULL_EXCHANGE_TOKEN,
                "exchange token missing resolution")
            : SendRegisterFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.EMPTY_OR_NULL_EXCHANGE_TOKEN,
                "exchange token missing resolution");
    }

    public Task Handle(ExchangeTokenResolutionFailure notification, CancellationToken token)
    {
        if (notification.LoginAction == LoginAction.Unset)
        {
            _logger.LogWarning(
                "Exchange token resolution failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_exchange_token_failed_resolution", LogLevel.Information);
        }

        return notification.LoginAction != LoginAction.DeepLinkBasedRegister
            ? SendLoginFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.FAILED_EXCHANGE_TOKEN_RESOLUTION,
                "exchange token resolution")
            : SendRegisterFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.FAILED_EXCHANGE_TOKEN_RESOLUTION,
                "exchange token resolution");
    }

    public Task Handle(AccountAuthenticationFailure notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.Unset)
        {
            _logger.LogWarning(
                "Authentication from Melranex Account failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_authentication_failed", LogLevel.Information);
        }

        return notification.LoginAction != LoginAction.DeepLinkBasedRegister
            ? SendLoginFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.APP_FAILED_TO_AUTHENTICATE,
                "return from web with authentication failure")
            : SendRegisterFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.APP_FAILED_TO_AUTHENTICATE,
                "return from web with authentication failure");
    }

    public Task Handle(DeepLinkUrlExpiredIssue notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.Unset)
        {
            _logger.LogWarning(
                "Url expiration failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_url_expired", LogLevel.Information);
        }

        return notification.LoginAction != LoginAction.DeepLinkBasedRegister
            ? SendLoginFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.APP_OPENED_FROM_EXPIRED_LINK, "url expired resolution.")
            : SendRegisterFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.APP_OPENED_FROM_EXPIRED_LINK, "url expired resolution.");
    }
    
    public Task Handle(DeepLinkStatusEmptyOrNull notification, CancellationToken cancellationToken)
    {
        if (notification.LoginAction == LoginAction.Unset)
        {
            _logger.LogWarning(
                "Invalid deep link from melranex account failure without any login or sign up action set.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("unknown_invalid_deeplink_from_na", LogLevel.Information);
        }

        return notification.LoginAction != LoginAction.DeepLinkBasedRegister
            ? SendLoginFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.INVALID_DEEP_LINK_ISSUE, "invalid deeplink resolution.")
            : SendRegisterFailureAnalytics(notification,
                ExceptionCodes.LoginAndRegisterExceptionCode.INVALID_DEEP_LINK_ISSUE, "invalid deeplink resolution.");
    }

    /// <summary>
    /// Unlike the six handlers above, this one decides from the _loginAction field set by the last
    /// deep link.
    /// </summary>
    public Task Handle(FailedToGetCurrentUserData notification, CancellationToken cancellationToken)
    {
        switch (_loginAction)
        {
            // Unset is treated as a login, with a warning but no developer event. The reassignment
            // leaves the value as it was.
            case LoginAction.Unset:
                _loginAction = LoginAction.Unset;
                _logger.LogWarning(
                    "Failed to get current user data without any login or sign up action set.");
                return SendLoginFailureAnalytics(notification,
                    ExceptionCodes.LoginAndRegisterExceptionCode.FAILED_TO_GET_LOGGED_USER_INFO,
                    "user data retrieval failure resolution.");
            // The three reporting branches leave _loginAction unchanged, so a later success still
            // reads the same action.
            case LoginAction.DeepLinkBasedLogin:
                return SendLoginFailureAnalytics(notification,
                    ExceptionCodes.LoginAndRegisterExceptionCode.FAILED_TO_GET_LOGGED_USER_INFO,
                    "user data retrieval failure resolution.");
            case LoginAction.DeepLinkBasedRegister:
                return SendRegisterFailureAnalytics(notification,
                    ExceptionCodes.LoginAndRegisterExceptionCode.FAILED_TO_GET_LOGGED_USER_INFO,
                    "user data retrieval failure resolution.");
            // Any other action reports nothing and resets the field.
            default:
                _loginAction = LoginAction.Unset;
                return Task.CompletedTask;
        }
    }
    
    /// <summary>
    /// Picks the success kind from the kind of the last stored attempt and _loginAction. A mismatch
    /// reports the mode the deep link names with the flow-altered flag set. Two such mismatches are
    /// an attempted login with a deep link that says register, and the reverse. Nothing is sent
    /// when the last attempt is neither kind, or when the action matches no case.
    /// </summary>
    private Task SendSuccessAnalytics(AuthSuccess notification)
    {
        // Each success is timed from that attempt to the success event. For example, an attempt
        // stamped at 1.000 s and a success at 5.200 s gives 4200.
        switch (_authAttemptRepository.TakeLastAttempt())
        {
            case LoginAttempted loginAttempted:
            {
                switch (_loginAction)
                {
                    // The user started a login but the deep link says register, so a sign-up
                    // success is reported as an altered flow.
                    case LoginAction.DeepLinkBasedRegister:
                    {
                        SendSignUpSuccessAnalytics(CalculateDuration(notification.Timestamp, loginAttempted.Timestamp), 
                            EventTrigger.BroadApp, loginFlowAltered: true);
                        HandleCloseAllAttemptsSignUpMode(notification);
                        break;
                    }
                    // Unset counts as an unchanged login.
                    case LoginAction.DeepLinkBasedLogin or LoginAction.Unset:
                    {
                        SendLoginSuccessAnalytics(CalculateDuration(notification.Timestamp, loginAttempted.Timestamp), 
                            EventTrigger.BroadApp);
                        // After the success is sent, any login or sign-up attempt the repository
                        // still returns is reported as a user interrupt.
                        HandleCloseAllAttemptsLoginMode(notification);
                        break;
                    }
                }

                break;
            }

            case SignUpAttempted signUpAttempted:
            {
                switch (_loginAction)
                {
                    // Unset counts as an unchanged sign-up.
                    case LoginAction.Unset or LoginAction.DeepLinkBasedRegister:
                        SendSignUpSuccessAnalytics(CalculateDuration(notification.Timestamp, signUpAttempted.Timestamp), 
                            EventTrigger.BroadApp);
                        HandleCloseAllAttemptsSignUpMode(notification);
                        break;
                    // The user started a sign-up but the deep link says login, so a login success
                    // is reported as an altered flow.
                    case LoginAction.DeepLinkBasedLogin:
                        SendLoginSuccessAnalytics(CalculateDuration(notification.Timestamp, signUpAttempted.Timestamp),
                            EventTrigger.BroadApp, loginFlowAltered: true);
                        HandleCloseAllAttemptsLoginMode(notification);
                        break;
                }

                break;
            }
        }

        // Reset on every path, including when nothing was reported, so the action read here is not
        // reused by a later success unless a new deep link sets it again.
        _loginAction = LoginAction.Unset;
        
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Reports a login failure timed from the last stored attempt to the failure event, then closes
    /// the remaining attempts as interrupts. The flow-altered flag is set when that attempt was a
    /// sign-up. T only needs to be a TimestampedAuthEvent, so any failure event with a Timestamp
    /// fits.
    /// </summary>
    private Task SendLoginFailureAnalytics<T>(T notification,
        ExceptionCodes.LoginAndRegisterExceptionCode exceptionCode, string warningMessage) where T : TimestampedAuthEvent
    {
        // The pattern match also filters out a null result, which falls through to the no-attempt
        // branch.
        if (_authAttemptRepository.TakeLastAttempt() is TimestampedAuthEvent lastAttempt)
        {
            SendLoginFailureAnalytics(CalculateDuration(notification.Timestamp, lastAttempt.Timestamp),
                EventTrigger.BroadException, exceptionCode, lastAttempt is SignUpAttempted);
            HandleCloseAllAttemptsLoginMode(notification);
        }
        else if (_loginAction != LoginAction.Unset)
        {
            // Reached with no stored attempt while _loginAction is set. int.MaxValue goes in place
            // of a duration, since there is no attempt to time from. With no attempt and an Unset
            // field, nothing is logged or reported.
            _logger.LogWarning("There was no attempt for the {0}",
                warningMessage);
            _melranexAnalytics.LoginRunTimeException(int.MaxValue, EventTrigger.BroadException, exceptionCode);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Mirrors the login version, with the flag set when the last attempt was a login. Its
    /// no-attempt branch has no _loginAction check, so it always logs and reports with
    /// int.MaxValue.
    /// </summary>
    private Task SendRegisterFailureAnalytics<T>(T notification,
        ExceptionCodes.LoginAndRegisterExceptionCode exceptionCode, string warningMessage) where T : TimestampedAuthEvent
    {
        if (_authAttemptRepository.TakeLastAttempt() is TimestampedAuthEvent lastAttempt)
        {
            SendSignUpFailureAnalytics(CalculateDuration(notification.Timestamp, lastAttempt.Timestamp),
                EventTrigger.BroadException, exceptionCode, lastAttempt is LoginAttempted);
            HandleCloseAllAttemptsSignUpMode(notification);
        }
        else
        {
            _logger.LogWarning("There was no attempt for the {0}", 
                warningMessage);
            _melranexAnalytics.RegisterRunTimeException(int.MaxValue, EventTrigger.BroadException, exceptionCode);
        }
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reports a login interrupt, then a sign-up interrupt, for whatever attempts the repository
    /// still returns. HandleCloseAllAttemptsSignUpMode issues the same two reports in the same
    /// order.
    /// </summary>
    private void HandleCloseAllAttemptsLoginMode(TimestampedAuthEvent notification)
    {
        HandleLoginAttemptCloseLoginMode(notification);
        HandleSignUpAttemptCloseLoginMode(notification);
    }

    private void HandleCloseAllAttemptsSignUpMode(TimestampedAuthEvent notification)
    {
        HandleLoginAttemptCloseSignUpMode(notification);
        HandleSignUpAttemptCloseSignUpMode(notification);
    }

    /// <summary>
    /// Each of the four close helpers returns without reporting when no attempt of its kind is
    /// stored. Otherwise the interrupt is timed from that attempt to the closing event. Both login
    /// helpers send the same login interrupt code, and both sign-up helpers send the same register
    /// interrupt code.
    /// </summary>
    private void HandleSignUpAttemptCloseLoginMode(TimestampedAuthEvent notification)
    {
        if (_authAttemptRepository.TakeSignUpAttempt() is not { } signUp)
        {
            return;
        }

        SendUserRegisterInterruptAnalytics(
            CalculateDuration(notification.Timestamp, signUp.Timestamp),
            EventTrigger.BroadApp,
            ExceptionCodes.LoginAndRegisterExceptionCode.REGISTER_ATTEMPT_MISSING_RESOLUTION);
    }

    private void HandleLoginAttemptCloseLoginMode(TimestampedAuthEvent notification)
    {
        if (_authAttemptRepository.TakeLoginAttempt() is not { } login)
        {
            return;
        }

        SendUserLoginInterruptAnalytics(
            CalculateDuration(notification.Timestamp, login.Timestamp),
            EventTrigger.BroadApp,
            ExceptionCodes.LoginAndRegisterExceptionCode.LOGIN_ATTEMPT_MISSING_RESOLUTION);
    }

    private void HandleSignUpAttemptCloseSignUpMode(TimestampedAuthEvent notification)
    {
        if (_authAttemptRepository.TakeSignUpAttempt() is not { } signUp)
        {
            return;
        }

        SendUserRegisterInterruptAnalytics(
            CalculateDuration(notification.Timestamp, signUp.Timestamp),
            EventTrigger.BroadApp,
            ExceptionCodes.LoginAndRegisterExceptionCode.REGISTER_ATTEMPT_MISSING_RESOLUTION);
    }

    private void HandleLoginAttemptCloseSignUpMode(TimestampedAuthEvent notification)
    {
        if (_authAttemptRepository.TakeLoginAttempt() is not { } login)
        {
            return;
        }

        SendUserLoginInterruptAnalytics(
            CalculateDuration(notification.Timestamp, login.Timestamp),
            EventTrigger.BroadApp,
            ExceptionCodes.LoginAndRegisterExceptionCode.LOGIN_ATTEMPT_MISSING_RESOLUTION);
    }

    /// <summary>
    /// The flow-altered flag defaults to false, so only the crossed-mode success branches pass it.
    /// </summary>
    private void SendLoginSuccessAnalytics(int duration, EventTrigger trigger, bool loginFlowAltered = false)
    {
        _melranexAnalytics.LoginSuccess(duration, trigger, loginFlowAltered);
    }
    
    private void SendSignUpSuccessAnalytics(int duration, EventTrigger trigger, bool loginFlowAltered = false)
    {
        _melranexAnalytics.RegisterSuccess(duration, trigger, loginFlowAltered);
    }

    /// <summary>
    /// The last argument is the flow-altered flag, which the generic failure helper sets when the
    /// last attempt was of the other kind.
    /// </summary>
    private void SendLoginFailureAnalytics(int duration, EventTrigger trigger,
        ExceptionCodes.LoginAndRegisterExceptionCode errorCode, bool loginFlowAltered = false)
    {
        _melranexAnalytics.LoginRunTimeException(duration, trigger, errorCode, loginFlowAltered);
    }

    private void SendUserLoginInterruptAnalytics(int duration, EventTrigger trigger,
        ExceptionCodes.LoginAndRegisterExceptionCode exceptionCode)
    {
        _melranexAnalytics.LoginUserInterrupt(duration, trigger, exceptionCode);
    }

    private void SendUserRegisterInterruptAnalytics(int duration, EventTrigger trigger,
        ExceptionCodes.LoginAndRegisterExceptionCode exceptionCode)
    {
        _melranexAnalytics.RegisterUserInterrupt(duration, trigger, exceptionCode);
    }
    
    /// <summary>
    /// Its flag is true when a register failure follows a login attempt, matching
    /// SendRegisterFailureAnalytics.
    /// </summary>
    private void SendSignUpFailureAnalytics(int duration, EventTrigger trigger,
        ExceptionCodes.LoginAndRegisterExceptionCode errorCode, bool registerFlowAltered = false)
    {
        _melranexAnalytics.RegisterRunTimeException(duration, trigger, errorCode, registerFlowAltered);
    }

    /// <summary>
    /// Measures the elapsed time from the timestamp to the current UTC instant, converted to an int
    /// by TotalMilisecondsRounded. It is used only for attempt events, which have nothing earlier
    /// to measure from.
    /// </summary>
    private static int CalculateDuration(in DateTimeOffset timestamp)
    {
        return (DateTimeOffset.UtcNow - timestamp).TotalMilisecondsRounded();
    }

    /// <summary>
    /// Computes the duration from attempt to resolution, with two guards that log a warning and
    /// return 0. For example, an attempt at 1.000 s and a resolution at 3.250 s gives 2250, and
    /// equal times give 0 through the subtraction branch.
    /// </summary>
    private int CalculateDuration(in DateTimeOffset resolutionEventTimeStamp,
        in DateTimeOffset attemptEvenTimeStamp)
    {
        // A MinValue attempt time is treated as no attempt at all, so 0 is returned instead of a
        // span reaching back to the earliest representable time.
        if (attemptEvenTimeStamp == DateTimeOffset.MinValue)
        {
            _logger.LogWarning("No attempt was issued before the resolution.");
            return 0;
        }

        // The comparison keeps the subtraction from ever producing a negative span.
        if (resolutionEventTimeStamp >= attemptEvenTimeStamp)
        {
            return (resolutionEventTimeStamp - attemptEvenTimeStamp).TotalMilisecondsRounded();
        }

        // A resolution stamped before its attempt gives 0 instead of a negative duration.
        _logger.LogWarning("Resolution came sooner than attempt issued.");
        return 0;
    }
}
