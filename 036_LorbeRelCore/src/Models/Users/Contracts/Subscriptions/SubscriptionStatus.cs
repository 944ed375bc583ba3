/*
 * Lists subscription states, each with a lowercase snake_case EnumMember wire string that
 * MultiDescription repeats.
 */
using System.Runtime.Serialization;
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Users.Contracts.Subscriptions
{
    public enum SubscriptionStatus
    {
        /// <summary>
        /// New is 0 and so the default, while Unknown sits at 7.
        /// </summary>
        [EnumMember(Value = "new")]
        [MultiDescription("new")]
        New,

        [EnumMember(Value = "ready")]
        [MultiDescription("ready")]
        Ready,

        [EnumMember(Value = "active")]
        [MultiDescription("active")]
        Active,

        [EnumMember(Value = "inactive")]
        [MultiDescription("inactive")]
        Inactive,

        /// <summary>
        /// The member is spelled Cancelled here but Canceled in PaymentStatus, while both write
        /// cancelled on the wire.
        /// </summary>
        [EnumMember(Value = "cancelled")]
        [MultiDescription("cancelled")]
        Cancelled,

        [EnumMember(Value = "error")]
        [MultiDescription("error")]
        Error,

        [EnumMember(Value = "expired")]
        [MultiDescription("expired")]
        Expired,

        [EnumMember(Value = "unknown")]
        [MultiDescription("unknown")]
        Unknown,

        [EnumMember(Value = "disputed")]
        [MultiDescription("disputed")]
        Disputed,

        [EnumMember(Value = "waiting_for_confirmation")]
        [MultiDescription("waiting_for_confirmation")]
        WaitingForConfirmation,

        [EnumMember(Value = "confirmation_passed")]
        [MultiDescription("confirmation_passed")]
        ConfirmationPassed,

        [EnumMember(Value = "confirmation_failed")]
        [MultiDescription("confirmation_failed")]
        ConfirmationFailed,

        [EnumMember(Value = "trial")]
        [MultiDescription("trial")]
        Trial,

        [EnumMember(Value = "on_hold")]
        [MultiDescription("on_hold")]
        OnHold,

        /// <summary>
        /// Paused is last at 14, so adding members after it keeps the existing numbers.
        /// </summary>
        [EnumMember(Value = "paused")]
        [MultiDescription("paused")]
        Paused
    }
}
