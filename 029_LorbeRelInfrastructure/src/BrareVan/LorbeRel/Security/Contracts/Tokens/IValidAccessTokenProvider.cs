using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

/// <summary>
/// Hands out the signed-in user's access token, renewed first when it is no longer valid.
/// </summary>
public interface IValidAccessTokenProvider
{
    Task<ValidAccessToken> GetValidToken(CancellationToken ct);
}
