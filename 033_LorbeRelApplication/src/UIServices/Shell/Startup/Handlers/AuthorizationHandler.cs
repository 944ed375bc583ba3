/*
 * Runs the startup authorization step and returns whether the user is authorized. It calls the
 * authorizer once. A missing renewal token is treated as a plain logged-out start, while any other
 * failure, or an exception, requests a logout. The finally block then clears the current user on
 * every unsuccessful path and, when the no-net banner flag is on, may start network polling.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class AuthorizationHandler : IStartupViewHandler
{
    private readonly ILorbeRelAuthorizer _authorizer;
    private readonly ILogger _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ICurrentUserManager _currentUserManager;

    public AuthorizationHandler(
        ILorbeRelAuthorizer authorizer,
        ICurrentUserManager currentUserManager,
        ILogger<AuthorizationHandler> logger,
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _authorizer = authorizer;
        _logger = logger;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _currentUserManager = currentUserManager;
    }
    
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        var isAuthorized = false;
        AuthorizationResult? result = null;
        // Read once, so every branch, including the finally block, acts on the same flag value
        // even if the options change during the call.
        var isNoNetBannerEnabled = _featureConfig.CurrentValue.IsLoginNoNetBannerEnabled;

        try
        {
            result = await _authorizer.TryAuthorize();
            // If TryAuthorize throws, result stays null, and the catch and finally blocks below
            // rely on that null.
            isAuthorized = result.Value.Success;

            if (isAuthorized)
            {
                _logger.LogInformation("Authorization was successful. result: {result}", result.Value.Response);
                return true;
            }

            // A missing renewal token counts as never having logged in. No LogoutRequested is
            // published, and the finally block skips polling for this response.
            if (result.Value.Response == AuthorizationResponse.RenewTokenNotFound)
            {
                _logger.LogInformation("Authorization failed. No renewal token was found. result: {result}", result.Value.Response);
                
                if (isNoNetBannerEnabled)
                {
                    _eventFacade.PublishAndForget(new AppInitializedWithLoggedOutUser(), cancellationToken);
                }

                return false;
            }

            // Every other failure response, for example RenewTokenExpired, requests a logout with
            // the token-validation-failed origin.
            HandleAuthFailure(result, cancellationToken);
            return false;
        }
        catch (Exception e)
        {
            // result may still be null here, so HandleAuthFailure then logs a null response.
            HandleAuthFailure(result, cancellationToken);
            _logger.LogError(e, e.Message);
            return false;
        }
        finally
        {
            // Runs on every exit path, including the early returns. isAuthorized is still false
            // when an exception was thrown.
            if (!isAuthorized)
            {
                _currentUserManager.Clear();

                // A null result makes the pattern test true, so an exception before any result
                // starts polling. With the flag on, RenewTokenExpired and RenewTokenNotFound
                // publish nothing here, and any other failure publishes the polling event.
                if (result?.Response
                        is not (AuthorizationResponse.RenewTokenExpired
                        or AuthorizationResponse.RenewTokenNotFound)
                    && isNoNetBannerEnabled)
                {
                    _eventFacade.PublishAndForget(new InitiatePollingForNetworkConnection(NetworkPollingSource.TokenValidationFailure), cancellationToken);
                }
            }
        }
    }
    
    private void HandleAuthFailure(AuthorizationResult? result, in CancellationToken ct)
    {
        _logger.LogInformation("Authorization failed. Response: {result}", result?.Response);
        _eventFacade.PublishAndForget(new LogoutRequested(LogoutOrigin.TokenValidationFailed), ct);
    }

}
