/*
 * Lists payment states, each with a lowercase snake_case wire string set by EnumMember and
 * repeated by MultiDescription.
 */
using System.Runtime.Serialization;
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Users.Contracts.Payments
{
    /// <summary>
    /// Members are implicitly numbered 0 to 21 in listed order, so inserting one mid-list shifts
    /// the number of every later member.
    /// </summary>
    public enum PaymentStatus
    {
        /// <summary>
        /// Canceled is written as cancelled here, while OrderStatus.Canceled writes canceled, so
        /// each enum must keep its own spelling to match its wire form.
        /// </summary>
        [EnumMember(Value = "cancelled")]
        [MultiDescription("cancelled")]
        Canceled,

        [EnumMember(Value = "chargeback")]
        [MultiDescription("chargeback")]
        Chargeback,

        [EnumMember(Value = "confirmation_failed")]
        [MultiDescription("confirmation_failed")]
        ConfirmationFailed,

        [EnumMember(Value = "confirmation_passed")]
        [MultiDescription("confirmation_passed")]
        ConfirmationPassed,

        [EnumMember(Value = "declined")]
        [MultiDescription("declined")]
        Declined,

        [EnumMember(Value = "disputed")]
        [MultiDescription("disputed")]
        Disputed,

        [EnumMember(Value = "authorized")]
        [MultiDescription("authorized")]
        Authorized,

        [EnumMember(Value = "done")]
        [MultiDescription("done")]
        Done,

        [EnumMember(Value = "error")]
        [MultiDescription("error")]
        Error,

        [EnumMember(Value = "new")]
        [MultiDescription("new")]
        New,

        [EnumMember(Value = "partially_refunded")]
        [MultiDescription("partially_refunded")]
        PartiallyRefunded,

        [EnumMember(Value = "pending")]
        [MultiDescription("pending")]
        Pending,

        [EnumMember(Value = "refunded")]
        [MultiDescription("refunded")]
        Refunded,

        [EnumMember(Value = "retrying")]
        [MultiDescription("retrying")]
        Retrying,

        [EnumMember(Value = "review_failure")]
        [MultiDescription("review_failure")]
        ReviewFailure,

        [EnumMember(Value = "review_pending")]
        [MultiDescription("review_pending")]
        ReviewPending,

        [EnumMember(Value = "review_success")]
        [MultiDescription("review_success")]
        ReviewSuccess,

        [EnumMember(Value = "trial")]
        [MultiDescription("trial")]
        Trial,

        /// <summary>
        /// Unknown is 18, not 0, so an unset PaymentStatus reads as Canceled.
        /// </summary>
        [EnumMember(Value = "unknown")]
        [MultiDescription("unknown")]
        Unknown,

        [EnumMember(Value = "waiting_for_confirmation")]
        [MultiDescription("waiting_for_confirmation")]
        WaitingForConfirmation,

        /// <summary>
        /// OnHold (20) and Expired (21) come after WaitingForConfirmation rather than in
        /// alphabetical order, so appending new members keeps every earlier number unchanged.
        /// </summary>
        [EnumMember(Value = "on_hold")]
        [MultiDescription("on_hold")]
        OnHold,

        [EnumMember(Value = "expired")]
        [MultiDescription("expired")]
        Expired
    }
}
