/*
 * Serialized form of the verification status: Pending and Verified map to lowercase wire strings,
 * while NotAssigned has no EnumMember value.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.DarkWebMonitor;

public enum DarkWebMonitorSubscriptionVerificationStatusContract
{
    NotAssigned = 0,

    [EnumMember(Value = "pending")]
    Pending,

    [EnumMember(Value = "verified")]
    Verified
}
