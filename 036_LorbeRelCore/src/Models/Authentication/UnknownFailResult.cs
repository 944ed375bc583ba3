/*
 * Builds an Unknown-type result around a user, with success true; GetReason returns the translated
 * failed-to-connect text, not the empty base default.
 */
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Models.Authentication
{
    public class UnknownFailResult : UserAuthenticationResult
    {
        public UnknownFailResult(User user) : base(user, AuthenticationResultType.Unknown, true, "") { }

        public override string GetReason()
        {
            return Translations.FailedToConnectText;
        }
    }
}
