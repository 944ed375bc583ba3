/*
 * Sets whether the primary button of the Meshnet invitation view is enabled.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct MeshnetInvitationPrimaryButtonEnableMessage
    {
        public MeshnetInvitationPrimaryButtonEnableMessage(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }
}
