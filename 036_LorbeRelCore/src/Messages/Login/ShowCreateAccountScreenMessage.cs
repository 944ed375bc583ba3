/*
 * Payload-free signal to show the account creation screen.
 */
namespace LorbeRel.Core.Messages.Login
{
    public sealed class ShowCreateAccountScreenMessage
    {
        public ShowCreateAccountScreenMessage()
        {
        }
    }
}
