/*
 * Result subtype for password changes that can only be built through its three factories, because
 * the constructor is private. Ok carries an empty error, Unauthorized carries the localized
 * unauthorized text, and UnknownFail carries the given message.
 */
using LorbeRel.Core.Models.Functional;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Models.Users
{
    public class PasswordChangeResult : Result
    {
        private PasswordChangeResult(bool success, string error) : base(success, error) { }

        public static PasswordChangeResult Ok()
        {
            return new PasswordChangeResult(success: true, error: "");
        }

        public static PasswordChangeResult Unauthorized()
        {
            return new PasswordChangeResult(success: false, error: Translations.UnauthorizedText);
        }

        public static PasswordChangeResult UnknownFail(string message = "")
        {
            // A null message becomes an empty string, so null is never passed on as the error.
            return new PasswordChangeResult(success: false, error: message ?? "");
        }
    }
}
