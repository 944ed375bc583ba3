/*
 * Lists subscription verification stages as NotAssigned 0, Pending 1 and Verified 2.
 */
namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public enum DarkWebMonitorSubscriptionVerificationStatus
{
    NotAssigned,
    Pending,
    Verified
}
