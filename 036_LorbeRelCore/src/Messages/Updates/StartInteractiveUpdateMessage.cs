/*
 * Payload-free signal to start an interactive update.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public sealed class StartInteractiveUpdateMessage
    {
        public StartInteractiveUpdateMessage()  { }
    }
}
