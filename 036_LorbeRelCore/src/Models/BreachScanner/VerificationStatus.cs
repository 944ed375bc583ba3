/*
 * Lists verification states; EnumMember gives Pending and Verified lowercase wire names, while
 * NotAssigned, the zero default, has none.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.BreachScanner
{
    public enum VerificationStatus
    {
        NotAssigned,
        [EnumMember(Value = "pending")] Pending,
        [EnumMember(Value = "verified")] Verified
    }
}
