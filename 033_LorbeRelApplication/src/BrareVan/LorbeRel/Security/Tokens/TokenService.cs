using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Security.Tokens;

/// <summary>
/// The session state over the token provider: the provider keeps the access token in memory and
/// the renew token in the app settings (RenewalToken), and removing the session clears the latter.
/// The last token the provider handed out counts as valid only while a renew token is stored.
/// </summary>
public class TokenService : ITokenService
{
    private readonly IAppSettingsManager _appSettingsManager;
    private volatile string? _lastToken;

    public TokenService(IUserTokenProvider userTokenProvider, IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
        userTokenProvider.TokenUpdated += (_, token) => _lastToken = token;
    }

    public Task<TokenState> GetCurrent(CancellationToken cancellationToken = default)
    {
        var isRenewValid = !string.IsNullOrEmpty(_appSettingsManager.Get().RenewalToken);
        return Task.FromResult(new TokenState(isRenewValid && !string.IsNullOrEmpty(_lastToken), isRenewValid));
    }
}
