/*
 * Logs the user in, in two stages: it authorizes, then fetches the current user and publishes
 * UserLoggedIn. The whole attempt waits for any logout in progress to finish and is raced against
 * a two-minute timer. Authorization failures, user lookup failures and exceptions are each mapped
 * to a LoginAttemptResult value, so callers get a result rather than an exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Application.Services.Authentication;

namespace LorbeRel.Application.UIServices.Login;

public class UserLoginService : IUserLoginService
{
    private readonly IEventFacade _eventFacade;
    private readonly ILorbeRelAuthorizer _authorizer;
    private readonly IUserDataRetriever _userDataRetriever;
    private readonly ILogger _logger;
    private readonly ILogoutHandler _logoutHandler;
    /// <summary>
    /// Fixed at two minutes in the constructor and not configurable from outside.
    /// </summary>
    private readonly TimeSpan _authenticationTimeoutDuration;

    public UserLoginService(
        IEventFacade eventFacade,
        ILorbeRelAuthorizer authorizer,
        IUserDataRetriever userDataRetriever,
        ILogger<UserLoginService> logger,
        ILogoutHandler logoutHandler)
    {
        _eventFacade = eventFacade;
        _authorizer = authorizer;
        _userDataRetriever = userDataRetriever;
        _logger = logger;
        _logoutHandler = logoutHandler;

        _authenticationTimeoutDuration = TimeSpan.FromMinutes(2);
    }

    /// <summary>
    /// The timer does not cancel loginTask. After a timeout, the login keeps running and may still
    /// publish UserLoggedIn after TimedOut has been returned.
    /// </summary>
    public async Task<LoginAttemptResult> AttemptUserLogin()
    {
        await _logoutHandler.WaitForFullyLoggedOut();

        var loginTask = PerformAuthenticationAndLogin();
        var timeoutTask = Task.Delay(_authenticationTimeoutDuration);

        if (await Task.WhenAny(loginTask, timeoutTask) == loginTask)
        {
            return await loginTask;
        }

        _logger.LogWarning("User login process timed out.");
        return LoginAttemptResult.TimedOut;
    }

    /// <summary>
    /// User lookup runs only after authorization succeeds. Any exception in either stage becomes
    /// TemporaryFailure.
    /// </summary>
    private async Task<LoginAttemptResult> PerformAuthenticationAndLogin()
    {
        try
        {
            var authorizationResult = await Authenticate();
            return authorizationResult is LoginAttemptResult.Success
                ? await LoginUser()
                : authorizationResult;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, message: "Exception during user login");
            return LoginAttemptResult.TemporaryFailure;
        }
    }

    private async Task<LoginAttemptResult> Authenticate()
    {
        var authorizationResult = await _authorizer.TryAuthorize();
        if (authorizationResult.Success)
        {
            return LoginAttemptResult.Success;
        }

        _logger.LogInformation("Authentication failed. Api response: {response}", authorizationResult.Response);

        // An unconfirmed email or an expired token ends in a permanent logout. Too many requests
        // has its own result. Every other response is treated as temporary.
        return authorizationResult.Response switch
        {
            AuthorizationResponse.EmailNotConfirmed or AuthorizationResponse.TokenExpired => LoginAttemptResult.PermanentlyLoggedOut,
            AuthorizationResponse.TooManyRequests => LoginAttemptResult.FailedWithTooManyRequests,
            _ => LoginAttemptResult.TemporaryFailure,
        };
    }

    /// <summary>
    /// UserLoggedIn is published only with a user that was retrieved successfully. A failed lookup
    /// is reported as TemporaryFailure, whatever its result type.
    /// </summary>
    private async Task<LoginAttemptResult> LoginUser()
    {
        var userSuccess = await _userDataRetriever.GetCurrentUser(CancellationToken.None);

        if (userSuccess.Success)
        {
            await _eventFacade.PublishAsync(new UserLoggedIn(userSuccess.User), CancellationToken.None);
            return LoginAttemptResult.Success;
        }

        _logger.LogInformation("User login failed. Api response: {userSuccess}", userSuccess.ResultType);
        return LoginAttemptResult.TemporaryFailure;
    }
}
