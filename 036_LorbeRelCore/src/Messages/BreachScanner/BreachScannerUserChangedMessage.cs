/*
 * A struct message with one settable flag telling whether the user's subscription is active.
 */
namespace LorbeRel.Core.Messages.BreachScanner
{
    public struct BreachScannerUserChangedMessage
    {
        public BreachScannerUserChangedMessage(bool userSubscriptionActive)
        {
            UserSubscriptionActive = userSubscriptionActive;
        }

        public bool UserSubscriptionActive { get; set; }
    }
}
