/*
 * Immutable pair holding an access token together with the renewal token used to replace it.
 */
namespace LorbeRel.Core.Models.Authentication
{
    public class AuthenticationTokenPair
    {
        public AuthenticationTokenPair(string token, string renewalToken)
        {
            Token = token;
            RenewalToken = renewalToken;
        }

        public string Token { get; }

        public string RenewalToken { get; }
    }
}
