/*
 * Base for authentication outcomes, adding a category Type to the user, success flag and error
 * that Result<User> keeps.
 */
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Models.Authentication
{
    public abstract class UserAuthenticationResult : Result<User>
    {
        protected UserAuthenticationResult(User value, AuthenticationResultType userFailureType, bool success, string error) 
            : base(value, success, error)
        {
            Type = userFailureType;
        }

        public AuthenticationResultType Type { get; }

        /// <summary>
        /// Subclasses override this to supply the user-facing text.
        /// </summary>
        public virtual string GetReason() => "";
    }
}
