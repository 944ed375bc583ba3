/*
 * Reports a successful Meshnet invitation, carrying the email address it concerns.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct MeshnetInvitationSuccessMessage
    {
        public MeshnetInvitationSuccessMessage(string email)
        {
            Email = email;
        }

        public string Email { get; }
    }
}
