/*
 * Invitation this user sent; it passes no device type to the base, and its invitation type
 * property is never assigned.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Application.Localization;

namespace LorbeRel.Application.ViewModels.Meshnet.Models
{
    public class MeshnetSentInviteModel : MeshnetInvitation
    {
        public MeshnetSentInviteModel(string email, string token, string expiresAt) : base(email, token, expiresAt)
        {
        }

        public MeshnetInvitationType MeshnetInvitationType { get; }
    }
}
