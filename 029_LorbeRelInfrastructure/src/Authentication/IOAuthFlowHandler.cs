using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Functional;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Authentication
{
    /// <summary>
    /// Holds the state of one OAuth attempt between CreateNewLoginRequest and
    /// GetCurrentAttemptAccessToken. It also takes an exchange token through IRequireExchangeToken.
    /// Check CanGetAccessToken before asking for the token, because the token is tied to the
    /// current attempt only.
    /// </summary>
    public interface IOAuthFlowHandler : IRequireExchangeToken
    {
        /// <summary>
        /// Creates a new login request using the preferred and redirect OAuth flows.
        /// </summary>
        /// <param name="preferredFlow">The preferred OAuth flow.</param>
        /// <param name="redirectFlow">The redirect OAuth flow.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task that returns the result containing the login response.</returns>
        Task<OAuthLoginResponse> CreateNewLoginRequest(string preferredFlow, string redirectFlow, CancellationToken ct);

        /// <summary>
        /// Retrieves the access token for the current attempt.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task that returns the result containing the access token.</returns>
        Task<Result<AccessToken>> GetCurrentAttemptAccessToken(CancellationToken ct);

        /// <summary>
        /// Determines whether an access token can be retrieved.
        /// </summary>
        /// <returns>True if access token can be retrieved; otherwise, false.</returns>
        bool CanGetAccessToken();
    }

}
