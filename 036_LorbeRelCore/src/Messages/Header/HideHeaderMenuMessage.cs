/*
 * Payload-free signal to hide the header menu; the type alone is the message.
 */
namespace LorbeRel.Core.Messages.Header
{
    public class HideHeaderMenuMessage
    {
        public HideHeaderMenuMessage()
        {
        }
    }
}
