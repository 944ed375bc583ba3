/*
 * Immutable pair of an OAuth verifier and its challenge string, both supplied by the caller.
 */
namespace LorbeRel.Core.Models.OAuth
{
    public class OAuthChallenge
    {
        public string Verifier { get; }
        public string Challenge { get; }

        public OAuthChallenge(string verifier, string challenge)
        {
            Verifier = verifier;
            Challenge = challenge;
        }
    }
}
