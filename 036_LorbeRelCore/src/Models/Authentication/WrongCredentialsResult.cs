/*
 * Two authentication outcomes, each returning its own translated text from GetReason.
 */
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Models.Authentication
{
    public class WrongCredentialsResult : UserAuthenticationResult
    {
        /// <summary>
        /// No user exists for bad credentials, so the value is null, success is false and the
        /// incorrect-login text serves as error.
        /// </summary>
        public WrongCredentialsResult()
            : base(null, AuthenticationResultType.WrongCredentials, false, Translations.IncorrectLoginDataText)
        {
        }

        public override string GetReason()
        {
            return Translations.IncorrectLoginDataText;
        }
    }

    public class ServiceUnreachableResult : UserAuthenticationResult
    {
        /// <summary>
        /// Keeps the user and passes success true with an empty error.
        /// </summary>
        public ServiceUnreachableResult(User user) : base(user, AuthenticationResultType.ServiceUnreachable, true, "") { }

        public override string GetReason()
        {
            return Translations.ServiceUnreachableText;
        }
    }
}
