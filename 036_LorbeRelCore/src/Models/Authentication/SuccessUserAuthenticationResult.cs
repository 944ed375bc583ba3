/*
 * Wraps an authenticated user as a result of type Success, with success true and an empty error.
 */
namespace LorbeRel.Core.Models.Authentication
{
    public class SuccessUserAuthenticationResult : UserAuthenticationResult
    {
        public SuccessUserAuthenticationResult(User user) : base(user, AuthenticationResultType.Success, true, "") { }
    }
}
