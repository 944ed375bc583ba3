/*
 * Requests the Meshnet accept-invite modal, carrying the email and invite token it needs, both
 * fixed at construction.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct ShowMeshnetAcceptInviteModalMessage
    {
        public ShowMeshnetAcceptInviteModalMessage(string email, string inviteToken)
        {
            Email = email;
            InviteToken = inviteToken;
        }

        public string Email { get; }
        public string InviteToken { get; }
    }
}
