using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

#nullable enable
/// <summary>
/// Starts a sign-in or sign-up attempt with the account API and opens the page it returns in the
/// browser; the browser's callback completes the attempt.
/// </summary>
public sealed class IdentityResolver : IIdentityResolver
{
    private readonly IAuthenticator _authenticator;
    private readonly IBrowser _browser;
    private readonly ILogger<IdentityResolver> _logger;

    public IdentityResolver(IAuthenticator authenticator, IBrowser browser, ILogger<IdentityResolver> logger)
    {
        _authenticator = authenticator;
        _browser = browser;
        _logger = logger;
    }

    public async Task ResolveLogin() => await Open(await _authenticator.LoginInitiated().ConfigureAwait(false));

    public async Task ResolveRegister() => await Open(await _authenticator.RegistrationInitiated().ConfigureAwait(false));

    private async Task Open(LoginResult result)
    {
        if (!result.Success || string.IsNullOrEmpty(result.Url))
        {
            _logger.LogWarning("The account API gave no sign-in page: {Result}", result.ResultType);
            return;
        }

        await _browser.OpenTrustedUrl(result.Url);
    }
}
#nullable restore
