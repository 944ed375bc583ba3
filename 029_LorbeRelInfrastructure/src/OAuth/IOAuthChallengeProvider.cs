using LorbeRel.Core.Models.OAuth;

namespace LorbeRel.Infrastructure.OAuth
{
    /// <summary>
    /// Supplies the challenge passed to StartAuthenticateOAuth on the bare client.
    /// </summary>
    public interface IOAuthChallengeProvider
    {
        /// <summary>
        /// Gets the OAuth challenge.
        /// </summary>
        /// <returns>The OAuth challenge.</returns>
        OAuthChallenge GetOAuthChallenge();
    }
}
