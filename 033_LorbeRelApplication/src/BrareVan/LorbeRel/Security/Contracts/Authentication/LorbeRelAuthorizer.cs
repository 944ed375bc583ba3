using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using LorbeRel.Core.Interfaces.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

#nullable enable
/// <summary>
/// Authorizes the app with the stored session: the token provider renews the access token from the
/// stored renew token when it has none valid (or always, when forced). No stored renew token means
/// nobody signed in; a renewal that gives no token means the renew token is no longer accepted.
/// </summary>
public sealed class LorbeRelAuthorizer : ILorbeRelAuthorizer
{
    private readonly IUserTokenProvider _userTokenProvider;
    private readonly ITokenService _tokenService;

    public LorbeRelAuthorizer(IUserTokenProvider userTokenProvider, ITokenService tokenService)
    {
        _userTokenProvider = userTokenProvider;
        _tokenService = tokenService;
    }

    public Task<AuthorizationResult> TryAuthorize() => Authorize(force: false);

    public Task<AuthorizationResult> TryForceAuthorize() => Authorize(force: true);

    public Task UnAuthorize() => _userTokenProvider.RemoveTokenInfoAsync();

    private async Task<AuthorizationResult> Authorize(bool force)
    {
        var state = await _tokenService.GetCurrent().ConfigureAwait(false);
        if (!state.IsRenewValid)
        {
            return new AuthorizationResult(false, AuthorizationResponse.RenewTokenNotFound);
        }

        var token = await _userTokenProvider.GetCurrentTokenAsync(force).ConfigureAwait(false);
        return string.IsNullOrEmpty(token)
            ? new AuthorizationResult(false, AuthorizationResponse.RenewTokenExpired)
            : new AuthorizationResult(true, AuthorizationResponse.Success);
    }
}
#nullable restore
