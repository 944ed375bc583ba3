/*
 * Payload-free signal tied to the Meshnet invitation primary button.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public class MeshnetInvitationPrimaryButtonMessage
    {
        public MeshnetInvitationPrimaryButtonMessage()
        {
        }
    }
}
