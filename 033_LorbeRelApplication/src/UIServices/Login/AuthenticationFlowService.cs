/*
 * Starts the login or sign-up browser flow from the login screen. Both login entry points publish
 * LoginAttempted and then share one procedure. That procedure waits for any logout to finish,
 * lifts the kill switch through IKillSwitchAuthState, and asks the identity resolver for the login
 * URL. The register path lifts the kill switch and resolves the register URL without waiting for
 * logout. Events are published without being awaited, so their handlers may still be running while
 * the procedure continues.
 */
using System.Diagnostics.CodeAnalysis;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Application.Services.Authentication;
using LorbeRel.Core.Interfaces.Analytics;
using FendaTo.Core.Interfaces;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System.Threading;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Login;

public class AuthenticationFlowService : IAuthenticationFlowService
{
    private readonly IEventFacade _eventFacade;
    private readonly IIdentityResolver _identityResolver;
    private readonly IKillSwitchAuthState _killSwitchAuthState;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogoutHandler _logoutHandler;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILogger<AuthenticationFlowService> _logger;

    public AuthenticationFlowService(
        IEventFacade eventFacade,
        IIdentityResolver identityResolver,
        IKillSwitchAuthState killSwitchAuthState,
        IBridaLiaAnalytics analytics,
        ILogoutHandler logoutHandler,
        IDeveloperAnalytics developerAnalytics,
        ILogger<AuthenticationFlowService> logger)
    {
        _eventFacade = eventFacade;
        _identityResolver = identityResolver;
        _killSwitchAuthState = killSwitchAuthState;
        _analytics = analytics;
        _logoutHandler = logoutHandler;
        _developerAnalytics = developerAnalytics;
        _logger = logger;
    }

    public async Task OpenLoginBrowser(CancellationToken cancellationToken)
    {
        // The button click is recorded before anything else, so it is sent even if the rest of the
        // flow throws.
        _analytics.ButtonClicked("login_screen", "log_in", null);
        _eventFacade.PublishAndForget(new LoginAttempted(), cancellationToken);
        await LoginProcedure();
        
    }

    /// <summary>
    /// Differs from OpenLoginBrowser only in its analytics and token: it sends a developer event
    /// instead of a button click, and it publishes with no cancellation token.
    /// </summary>
    public async Task RetryOpenLoginBrowser()
    {
        _eventFacade.PublishAndForget(new LoginAttempted());
        _developerAnalytics.SendDeveloperAnalyticsEvent("retry_open_login_browser", LogLevel.Information);
        await LoginProcedure();
    }
    

    public async Task OpenRegisterBrowser(CancellationToken cancellationToken)
    {
        _analytics.ButtonClicked("login_screen", "create_account", null);
        _eventFacade.PublishAndForget(new SignUpAttempted(), cancellationToken);
        await _killSwitchAuthState.DisableKillSwitch();

        _logger.LogInformation("Getting initial register URL");
        await _identityResolver.ResolveRegister();
    }

    /// <summary>
    /// Order matters here: the kill switch is lifted and the login URL resolved only after
    /// WaitForFullyLoggedOut completes, so resolution does not overlap an unfinished logout.
    /// </summary>
    private async Task LoginProcedure()
    {
        _logger.LogInformation("Waiting for user to be fully logged out...");
        await _logoutHandler.WaitForFullyLoggedOut();

        await _killSwitchAuthState.DisableKillSwitch();
        _logger.LogInformation("Getting initial login URL");
        await _identityResolver.ResolveLogin();
    }
}
