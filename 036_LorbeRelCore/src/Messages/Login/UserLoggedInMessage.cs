/*
 * Announces a successful login, carrying the User that is now signed in.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Messages.Login
{
    public struct UserLoggedInMessage
    {
        public UserLoggedInMessage(User user)
        {
            User = user;
        }

        public User User { get; }
    }
}
