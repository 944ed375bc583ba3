/*
 * Lists order states, where EnumMember sets each lowercase wire string and MultiDescription
 * repeats it, so the two texts change together.
 */
using System.Runtime.Serialization;
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Users.Contracts.Orders
{
    public enum OrderStatus
    {
        /// <summary>
        /// Waiting is 0 and so the default value.
        /// </summary>
        [EnumMember(Value = "waiting")]
        [MultiDescription("waiting")]
        Waiting,
        [EnumMember(Value = "done")]
        [MultiDescription("done")]
        Done,
        [EnumMember(Value = "canceled")]
        [MultiDescription("canceled")]
        Canceled,
        [EnumMember(Value = "active")]
        [MultiDescription("active")]
        Active
    }
}
