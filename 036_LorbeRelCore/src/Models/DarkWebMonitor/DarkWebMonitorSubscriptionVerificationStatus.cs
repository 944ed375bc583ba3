/*
 * Verification state of a dark web monitor subscription, with NotAssigned as the zero default.
 */
namespace LorbeRel.Core.Models.DarkWebMonitor;

public enum DarkWebMonitorSubscriptionVerificationStatus
{
    NotAssigned = 0,
    Pending,
    Verified
}
