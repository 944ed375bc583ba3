using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

/// <summary>
/// Hands out the signed-in user's current access token.
/// </summary>
public interface IValidAccessTokenProvider
{
    Task<ValidAccessToken> GetValidToken(CancellationToken ct);
}
