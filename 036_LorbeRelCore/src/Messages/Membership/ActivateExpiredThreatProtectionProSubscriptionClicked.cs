/*
 * Record event whose click location is set once in the constructor and never changes; two
 * instances with equal locations compare equal by value.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Membership;

public record ActivateExpiredThreatProtectionProSubscriptionClicked : IEvent
{
    public ActivateExpiredThreatProtectionProSubscriptionClicked(string clickLocation)
    {
        ClickLocation = clickLocation;
    }

    public string ClickLocation { get; }
}
