/*
 * Payload-free signal that the threat protection disclaimer was dismissed.
 */
namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    public class ThreatProtectionDisclaimerDismissedMessage
    {
        public ThreatProtectionDisclaimerDismissedMessage()
        {
        }
    }
}
