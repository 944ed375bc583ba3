/*
 * Requests the accept-invite modal once Meshnet is enabled, carrying the invitation's email and
 * token; it holds the same data as ShowMeshnetAcceptInviteModalMessage.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct ShowMeshnetAcceptInviteModalAfterEnablingMeshnetMessage
    {
        public ShowMeshnetAcceptInviteModalAfterEnablingMeshnetMessage(string email, string inviteToken)
        {
            Email = email;
            InviteToken = inviteToken;
        }

        public string Email { get; }
        public string InviteToken { get; }
    }
}
