/*
 * Payload-free signal that the user clicked to restart the app.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public sealed class AppRestartClickedMessage
    {
        public AppRestartClickedMessage()
        {
        }
    }
}
