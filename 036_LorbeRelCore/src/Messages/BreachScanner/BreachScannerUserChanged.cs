/*
 * UI event struct carrying whether the breach scanner user's subscription is active; its property
 * stays settable after construction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.BreachScanner;

public struct BreachScannerUserChanged : IUiEvent
{
    public BreachScannerUserChanged(bool userSubscriptionActive)
    {
        UserSubscriptionActive = userSubscriptionActive;
    }

    public bool UserSubscriptionActive { get; set; }
}
