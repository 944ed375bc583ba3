/*
 * Immutable message that carries the user whose password was found expired during login.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Messages.Login
{
    public sealed class PasswordExpiredOnLoginMessage
    {
        public PasswordExpiredOnLoginMessage(User user)
        {
            this.User = user;
        }

        public User User { get; }
    }
}
