/*
 * Invitation received from another user, always marked Incoming and given an offline-style icon
 * chosen from the sender's device type.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Application.Localization;

namespace LorbeRel.Application.ViewModels.Meshnet.Models
{
    public class MeshnetReceivedInviteModel : MeshnetInvitation
    {
        public MeshnetInvitationType MeshnetInvitationType { get; } = MeshnetInvitationType.Incoming;

        public MeshnetReceivedInviteModel(string email, string token, string expiresAt, LorbeRel.Core.Meshnet.DeviceType os) : base(email, token, expiresAt, os)
        {
            DeviceIcon = MeshnetDeviceHelper.ToIconTypeForOffline(os);
        }

        public Melranex.UI.Controls.Controls.Icons.IconTypes DeviceIcon { get; }
    }
}
