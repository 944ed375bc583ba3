using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

/// <summary>
/// The signed-in user's stored session as the app start sees it, read without a network call.
/// </summary>
public interface ITokenService
{
    Task<TokenState> GetCurrent(CancellationToken cancellationToken = default);
}

/// <summary>
/// IsValid: an access token was issued in this run and the session was not removed since;
/// IsRenewValid: a renew token is stored, so a new access token can be asked for.
/// </summary>
public sealed record TokenState(bool IsValid, bool IsRenewValid);
