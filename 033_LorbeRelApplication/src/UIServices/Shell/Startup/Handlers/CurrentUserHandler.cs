/*
 * Fetches the current user's data at startup, stores it on success and otherwise reports a login
 * error. Execute first checks whether a login was already attempted, so the error carries the
 * right origin, and then asks the retriever for the user. Success sets the user and publishes
 * AuthSuccess. Failure publishes FailedToGetCurrentUserData, clears the current user, publishes a
 * LoginError and may start network polling. The return value is the retrieval's Success flag.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Services.Notifications.Analytics;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class CurrentUserHandler : IStartupViewHandler
{
    private readonly IUserDataRetriever _userDataRetriever;
    private readonly IAuthAttemptRepository _authAttemptRepository;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUserManager _currentUserManager;
    private readonly ILogger<CurrentUserHandler> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    
    public CurrentUserHandler(
        IEventFacade eventFacade,
        ICurrentUserManager currentUserManager,
        IUserDataRetriever userDataRetriever,
        IAuthAttemptRepository authAttemptRepository,
        ILogger<CurrentUserHandler> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _userDataRetriever = userDataRetriever;
        _authAttemptRepository = authAttemptRepository;
        _eventFacade = eventFacade;
        _currentUserManager = currentUserManager;
        _logger = logger;
        _featureConfig = featureConfig;
    }
    
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _logger.LogDebug("Trying to get current user");
        // Read before the fetch. After an attempted login the error is attributed to the
        // authentication process, otherwise to startup.
        var origin = _authAttemptRepository.WasLoginAttempted() ? LoginErrorOrigin.AuthenticationProcess : LoginErrorOrigin.Startup;
        var userResult = await _userDataRetriever.GetCurrentUser(cancellationToken);
        if (userResult.Success)
        {
            HandleSuccessfulUserRetrieval(userResult);
            _eventFacade.PublishAndForget(new AuthSuccess(), cancellationToken);
        }
        else
        {
            // Issued before the failure handling, so it is dispatched without waiting on the
            // LoginError publish below.
            _eventFacade.PublishAndForget(new FailedToGetCurrentUserData(), cancellationToken);
            await HandleFailedUserRetrieval(userResult, origin, cancellationToken);
        }

        return userResult.Success;
    }

    private async Task HandleFailedUserRetrieval(CurrentUserResult userResult, LoginErrorOrigin origin, CancellationToken cancellationToken)
    {
        // The user is cleared first, so no stale user stays set while the error events go out.
        _currentUserManager.Clear();
        _logger.LogInformation("Current user startup authentication failed. Result: {result}", userResult.ResultType);

        // Only NetworkFailure is passed through. Every other result type is folded into
        // ErrorResult, so listeners see just these two kinds.
        if (userResult.ResultType == ApiResultType.NetworkFailure)
        {
            // Unlike the other events, the LoginError publish is awaited, so Execute does not
            // return until it completes.
            await _eventFacade.PublishAsync(new LoginError(ApiResultType.NetworkFailure, origin), cancellationToken);
        }
        else
        {
            await _eventFacade.PublishAsync(new LoginError(ApiResultType.ErrorResult, origin), cancellationToken);
        }

        // When the flag is on, polling starts for both kinds of failure, tagged as a user-data
        // resolution failure.
        if (_featureConfig.CurrentValue.IsLoginNoNetBannerEnabled)
        {
            _eventFacade.PublishAndForget(new InitiatePollingForNetworkConnection(NetworkPollingSource.UserDataResolutionFailure), cancellationToken);
        }
    }

    private void HandleSuccessfulUserRetrieval(CurrentUserResult userResult)
    {
        _logger.LogInformation("Current user startup authentication successful");
        // The user is set here, before Execute publishes AuthSuccess, so handlers of that event
        // can read it.
        _currentUserManager.SetUser(userResult.User);
    }
}
