using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

/// <summary>
/// Authorizes the app against the API with the user's stored tokens.
/// </summary>
public interface ILorbeRelAuthorizer
{
    Task<AuthorizationResult> TryAuthorize();

    /// <summary>
    /// Authorizes again even when a valid token is cached.
    /// </summary>
    Task<AuthorizationResult> TryForceAuthorize();

    /// <summary>
    /// Drops the stored tokens.
    /// </summary>
    Task UnAuthorize();
}
