/*
 * Payload-free signal asking for login details to be confirmed during a password change.
 */
namespace LorbeRel.Core.Messages.PasswordChange
{
    public class ConfirmLoginDetailsMessage
    {
        public ConfirmLoginDetailsMessage()
        {
        }
    }
}
