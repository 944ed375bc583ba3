using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

#nullable enable
/// <summary>
/// Starts a sign-in or sign-up attempt with the account API and opens the page it returns in the
/// browser; the browser's callback completes the attempt. A sign-in tells the login screen's state
/// (LoginStateHandler) that it started, and then that the browser opened or could not be opened.
/// </summary>
public sealed class IdentityResolver : IIdentityResolver
{
    private readonly IAuthenticator _authenticator;
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<IdentityResolver> _logger;

    public IdentityResolver(IAuthenticator authenticator, IBrowser browser, IEventFacade eventFacade, ILogger<IdentityResolver> logger)
    {
        _authenticator = authenticator;
        _browser = browser;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    /// <summary>
    /// Stays on the caller's (the login screen's) thread, where LoginStateHandler's timer and status live.
    /// </summary>
    public async Task ResolveLogin()
    {
        await _eventFacade.PublishAsync(new LoginInitialized());
        var result = await _authenticator.LoginInitiated();
        if (!HasPage(result))
        {
            await _eventFacade.PublishAsync(new LoginFlowBrowserIssue());
            return;
        }

        var opened = await _browser.Open(result.Url);
        await (opened
            ? _eventFacade.PublishAsync(new LoginFlowBrowserOpened())
            : _eventFacade.PublishAsync(new LoginFlowBrowserIssue()));
    }

    public async Task ResolveRegister()
    {
        var result = await _authenticator.RegistrationInitiated().ConfigureAwait(false);
        if (HasPage(result))
        {
            await _browser.OpenTrustedUrl(result.Url);
        }
    }

    private bool HasPage(LoginResult result)
    {
        if (!result.Success || string.IsNullOrEmpty(result.Url))
        {
            _logger.LogWarning("The account API gave no sign-in page: {Result}", result.ResultType);
            return false;
        }

        return true;
    }
}
#nullable restore
