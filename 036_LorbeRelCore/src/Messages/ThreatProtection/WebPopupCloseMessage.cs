/*
 * Asks for the web popup with the given integer Id to close.
 */
namespace LorbeRel.Core.Messages.ThreatProtection
{
    public struct WebPopupCloseMessage
    {
        public int Id { get; set; }
    }
}
