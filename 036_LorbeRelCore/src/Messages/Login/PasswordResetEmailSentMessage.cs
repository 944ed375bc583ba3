/*
 * Announces that a password reset email was sent, carrying the User it concerns.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Messages.Login
{
    public struct PasswordResetEmailSentMessage
    {
        public PasswordResetEmailSentMessage(User user)
        {
            User = user;
        }

        public User User { get; }
    }
}
