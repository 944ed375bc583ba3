/*
 * Payload-free signal that the user chose the no-action option.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public sealed class NoActionClickedMessage
    {
        public NoActionClickedMessage()
        {
        }
    }
}
