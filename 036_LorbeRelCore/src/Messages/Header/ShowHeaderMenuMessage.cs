/*
 * Payload-free signal to show the header menu; the type alone carries meaning.
 */
namespace LorbeRel.Core.Messages.Header
{
    public class ShowHeaderMenuMessage
    {
        public ShowHeaderMenuMessage()
        {
        }
    }
}
