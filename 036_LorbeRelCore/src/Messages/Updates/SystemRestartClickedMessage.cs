/*
 * Payload-free signal that the user clicked to restart the system.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public sealed class SystemRestartClickedMessage
    {
        public SystemRestartClickedMessage()
        {
        }
    }
}
