/*
 * Payload-free signal to go ahead with an update.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public sealed class ProceedUpdateMessage
    {
        public ProceedUpdateMessage()
        {
        }
    }
}
