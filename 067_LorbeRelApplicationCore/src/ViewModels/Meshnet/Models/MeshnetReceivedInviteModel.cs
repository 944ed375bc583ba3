/*
 * Invitation subclass that passes email, token and expiry unchanged to MeshnetInvitation and fixes
 * its MeshnetInvitationType to Received at construction.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Models
{
    public class MeshnetReceivedInviteModel : MeshnetInvitation
    {
        public MeshnetInvitationType MeshnetInvitationType { get; } = MeshnetInvitationType.Received;

        public MeshnetReceivedInviteModel(string email, string token, string expiresAt)
            : base(email, token, expiresAt)
        {
        }
    }
}
