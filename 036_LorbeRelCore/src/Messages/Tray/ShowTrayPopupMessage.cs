/*
 * Payload-free signal to show the tray popup.
 */
namespace LorbeRel.Core.Messages.Tray
{
    public sealed class ShowTrayPopupMessage
    {
        public ShowTrayPopupMessage()
        {
        }
    }
}
