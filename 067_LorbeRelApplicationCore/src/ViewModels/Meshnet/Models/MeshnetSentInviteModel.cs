/*
 * Subclass of MeshnetInvitation whose constructor passes email, token and expiry straight to the
 * base, adding a get-only MeshnetInvitationType property.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Models
{
    public class MeshnetSentInviteModel : MeshnetInvitation
    {
        public MeshnetSentInviteModel(string email, string token, string expiresAt)
            : base(email, token, expiresAt)
        {
        }
        public MeshnetInvitationType MeshnetInvitationType { get; }
    }
}
