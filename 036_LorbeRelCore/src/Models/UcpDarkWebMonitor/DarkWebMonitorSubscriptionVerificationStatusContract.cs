/*
 * Gives verification statuses for data contracts; EnumMember attributes make Pending and Verified
 * serialize as lowercase strings.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public enum DarkWebMonitorSubscriptionVerificationStatusContract
{
    NotAssigned,
    [EnumMember(Value = "pending")]
    Pending,
    [EnumMember(Value = "verified")]
    Verified
}
