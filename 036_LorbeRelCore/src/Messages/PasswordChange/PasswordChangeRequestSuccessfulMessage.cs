/*
 * Message carrying the user whose password change request succeeded; the user is set once in the
 * constructor.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Messages.PasswordChange
{
    public class PasswordChangeRequestSuccessfulMessage
    {
        public PasswordChangeRequestSuccessfulMessage(User user) => User = user;

        public User User {get; }
    }
}
