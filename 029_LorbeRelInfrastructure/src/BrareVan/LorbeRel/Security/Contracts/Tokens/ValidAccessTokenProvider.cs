using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

/// <summary>
/// Takes the current token from the user token provider (its cached one unless that provider
/// decides otherwise).
/// </summary>
public sealed class ValidAccessTokenProvider : IValidAccessTokenProvider
{
    private readonly IUserTokenProvider _userTokenProvider;

    public ValidAccessTokenProvider(IUserTokenProvider userTokenProvider)
    {
        _userTokenProvider = userTokenProvider;
    }

    public async Task<ValidAccessToken> GetValidToken(CancellationToken ct)
    {
        var token = await _userTokenProvider.GetCurrentTokenAsync(false, ct).ConfigureAwait(false);
        return new ValidAccessToken(token);
    }
}
