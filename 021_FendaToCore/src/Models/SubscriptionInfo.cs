/*
 * Holds subscription and latest-payment details as plain settable properties, each with a
 * Description attribute that names its source field. The class enforces none of the described
 * rules: status filtering, time stripping and payment counting are left to the code that fills it,
 * and unset members stay null, 0 or false.
 */
namespace FendaTo.Core.Models;
using System.ComponentModel;

public class SubscriptionInfo
{
    /// <summary>
    /// Kept as a string, so the described date format is not checked here.
    /// </summary>
    [Description("Corresponds to the \"payment.created_at\" field obtained by the \" < ...>/ users / payments\" API request for the latest payment.Time information must be stripped from the timestamp.Example: \"2022 - 01 - 19\"")]
    public string ActivationDate { get; set; }

    /// <summary>
    /// PlanId, PlanType and IsActive come from the orders request, while the other fields come from
    /// payments.
    /// </summary>
    [Description("Corresponds to the \"plans.id\" field obtained by the \"<...>/users/orders\" API request for the latest payment. Example: \"898\"")]
    public int PlanId { get; set; }

    /// <summary>
    /// Read together with FrequencyUnit, so 1 and "year" mean a yearly cycle.
    /// </summary>
    [Description("Corresponds to the \"payment.subscription.frequency_interval\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"1\"")]
    public int FrequencyInterval { get; set; }

    [Description("Corresponds to the \"payment.subscription.frequency_unit\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"year\"")]
    public string FrequencyUnit { get; set; }

    [Description("Corresponds to the \"plans.type\" field obtained by the \"<...>/users/orders\" API request for the latest payment. Example: \"web\"")]
    public string PlanType { get; set; }

    [Description("Corresponds to the \"payment.status\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"done\"")]
    public string PaymentStatus { get; set; }

    /// <summary>
    /// The latest payment may be skipped here but not for PaymentStatus or PaymentProvider, so
    /// amount and currency can describe an earlier payment than those fields. A float stores
    /// amounts like 9.99 only approximately.
    /// </summary>
    [Description("Corresponds to the \"payment.amount\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only \"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public float PaymentAmount { get; set; }

    [Description("Corresponds to the \"payment.currency\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only \"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public string PaymentCurrency { get; set; }

    [Description("Corresponds to the \"payment.provider\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"paypal\"")]
    public string PaymentProvider { get; set; }

    /// <summary>
    /// Uses the filtered payment's subscription, while FrequencyInterval and FrequencyUnit use the
    /// unfiltered latest one.
    /// </summary>
    [Description("Corresponds to the \"payment.subscription.status\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only \"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public string SubscriptionStatus { get; set; }

    [Description("Corresponds to the \"payment.subscription.merchant_id\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only \"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public int MerchantId { get; set; }

    [Description("Corresponds to the \"status\" field obtained by the \"<...>/users/orders\" API request for the latest payment. Example: \"True\"")]
    public bool IsActive { get; set; }

    /// <summary>
    /// Unlike the amount filter, error and chargeback do not count here. For example, payments
    /// [done] give true, [done, refunded] give false, and [error] alone gives false.
    /// </summary>
    [Description("Should be set to \"True\" if the user has exactly one payment in the payments history with the status done, refunded, partially_refunded, or trial. If the user has more than one payment, this field should be set as \"False\". If the user has only one payment, but the status is not done, refunded, partially_refunded, or trial, this field should be set as \"False\".")]
    public bool IsNewCustomer { get; set; }
}
