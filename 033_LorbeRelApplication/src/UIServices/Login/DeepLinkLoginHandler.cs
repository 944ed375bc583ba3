/*
 * Reacts only to the login deep link and reads its action, status and exchange token from the
 * query. Each step reports a fire-and-forget event tagged with the flow; failures that the user
 * should see also publish an awaited error message. Only a success status with a token reaches the
 * exchange. The exchange token must be set on the OAuth handler before the current attempt's
 * access token is requested, and that token is stored in the token provider before the login
 * attempt runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using DeepLinksConsts = LorbeRel.Application.Services.Common.DeepLinksConsts;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Infrastructure.Authentication;

namespace LorbeRel.Application.UIServices.Login;

/// <summary>
/// Completes the browser sign-in the login screen started (IdentityResolver -> OAuthFlowHandler):
/// the sign-in page returns to the app through the login deep link,
/// lorberel://login?action=&lt;flow&gt;&amp;status=&lt;status&gt;&amp;exchange_token=&lt;token&gt;. The exchange
/// token is handed to the current attempt, traded for the session's access token, and the user is
/// signed in as the login screen does it (IUserLoginService, which announces UserLoggedIn). Every
/// other deep link command is left to its own handler.
/// </summary>
public class DeepLinkLoginHandler : IEventHandler<DeepLinkCalled>
{
    // No part names these: the status the sign-in page returns with, and the flow it came from,
    // whose values are the preferred flows the attempt was started with (LoginPreferredFlow).
    private const string StatusParameter = "status";
    private const string ActionParameter = "action";
    private const string SuccessStatus = "success";
    private const string ExpiredStatus = "expired";

    private readonly IOAuthFlowHandler _oAuthFlowHandler;
    private readonly IUserTokenProvider _userTokenProvider;
    private readonly IUserLoginService _userLoginService;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<DeepLinkLoginHandler> _logger;

    public DeepLinkLoginHandler(
        IOAuthFlowHandler oAuthFlowHandler,
        IUserTokenProvider userTokenProvider,
        IUserLoginService userLoginService,
        IEventFacade eventFacade,
        ILogger<DeepLinkLoginHandler> logger)
    {
        _oAuthFlowHandler = oAuthFlowHandler;
        _userTokenProvider = userTokenProvider;
        _userLoginService = userLoginService;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task Handle(DeepLinkCalled deepLink, CancellationToken cancellationToken)
    {
        var uri = deepLink.DeepLinkUri;
        // The host comparison ignores case. No URI, or any other host, returns at once without
        // publishing anything.
        if (uri == null || !uri.Host.Equals(DeepLinksConsts.Login, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        _logger.LogInformation("The browser returned through the sign-in deep link {DeepLink}", uri.Desensitize());
        var query = HttpUtility.ParseQueryString(uri.Query);
        // For example, an action equal to the Registration flow's description gives
        // DeepLinkBasedRegister. A missing or unknown action gives Unset: it skips the event
        // below, but later events still carry Unset.
        var loginAction = ToLoginAction(query[ActionParameter]);
        if (loginAction != LoginAction.Unset)
        {
            _eventFacade.PublishAndForget(new DeepLinkLoginActionReturned { LoginAction = loginAction }, cancellationToken);
        }

        var status = query[StatusParameter];
        // An empty status ends with only this event. Unlike the expired and failure cases, no
        // DeepLinkLoginErrorOccurred is published.
        if (string.IsNullOrEmpty(status))
        {
            _eventFacade.PublishAndForget(new DeepLinkStatusEmptyOrNull { LoginAction = loginAction }, cancellationToken);
            return;
        }

        if (status.Equals(ExpiredStatus, StringComparison.OrdinalIgnoreCase))
        {
            _eventFacade.PublishAndForget(new DeepLinkUrlExpiredIssue { LoginAction = loginAction }, cancellationToken);
            await _eventFacade.PublishAsync(new DeepLinkLoginErrorOccurred(status), cancellationToken);
            return;
        }

        // Any status other than success or expired, for example "failed", is passed as its raw
        // text into the error message.
        if (!status.Equals(SuccessStatus, StringComparison.OrdinalIgnoreCase))
        {
            _eventFacade.PublishAndForget(new AccountAuthenticationFailure { LoginAction = loginAction }, cancellationToken);
            await _eventFacade.PublishAsync(new DeepLinkLoginErrorOccurred(status), cancellationToken);
            return;
        }

        var exchangeToken = query[Consts.ExchangeTokenSegment];
        // A success without a token also ends with only an event and no error message.
        if (string.IsNullOrEmpty(exchangeToken))
        {
            _eventFacade.PublishAndForget(new ExchangeTokenNullOrEmpty { LoginAction = loginAction }, cancellationToken);
            return;
        }

        // The token belongs to the attempt the login screen started; without one it can't be traded.
        _oAuthFlowHandler.SetExchangeToken(exchangeToken);
        // ConfigureAwait(false) means the rest of the handler may continue off the caller's
        // context.
        var accessToken = await _oAuthFlowHandler.GetCurrentAttemptAccessToken(cancellationToken).ConfigureAwait(false);
        // Published before the check, so it reports both resolved and failed exchanges.
        _eventFacade.PublishAndForget(new ExchangeTokenResolved { LoginAction = loginAction, IsTokenResolveSuccess = accessToken.Success }, cancellationToken);
        if (!accessToken.Success)
        {
            _logger.LogWarning("The exchange token was not resolved: {Error}", accessToken.Error);
            // The result's error code, turned to text, stands in the status position of the same
            // error message used for bad statuses.
            await _eventFacade.PublishAsync(new DeepLinkLoginErrorOccurred(accessToken.ErrorCode.ToString()), cancellationToken);
            return;
        }

        // The access token is stored first, so the login attempt that follows runs after the
        // provider holds the browser session's token.
        await _userTokenProvider.OverrideTokenAsync(accessToken.Value).ConfigureAwait(false);
        var result = await _userLoginService.AttemptUserLogin().ConfigureAwait(false);
        if (result == LoginAttemptResult.Success)
        {
            _eventFacade.PublishAndForget(new AuthSuccess { LoginAction = loginAction }, cancellationToken);
            return;
        }

        _logger.LogWarning("Signing in with the session from the browser failed: {Result}", result);
        // Every non-Success result maps to the same generic LoginError from the authentication
        // process; the exact result is only logged.
        await _eventFacade.PublishAsync(new LoginError(ApiResultType.ErrorResult, LoginErrorOrigin.AuthenticationProcess), cancellationToken);
    }

    /// <summary>
    /// Both checks compare against the flows' description strings, ignoring case. A null action
    /// matches neither and gives Unset.
    /// </summary>
    private static LoginAction ToLoginAction(string action)
    {
        if (LoginPreferredFlow.Login.GetDescription().Equals(action, StringComparison.OrdinalIgnoreCase))
        {
            return LoginAction.DeepLinkBasedLogin;
        }

        return LoginPreferredFlow.Registration.GetDescription().Equals(action, StringComparison.OrdinalIgnoreCase)
            ? LoginAction.DeepLinkBasedRegister
            : LoginAction.Unset;
    }
}
