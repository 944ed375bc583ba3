/*
 * Builds subscriptions field by field from core models. The status goes through
 * ToVerificationStatus, so its null and unknown cases carry over.
 */
using System.Linq;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Extensions;

/// <summary>
/// Conversions of the account-service dark web monitor models, the counterparts of
/// DarkWebMonitorExtensions for the older models.
/// </summary>
public static class UcpDarkWebMonitorExtensions
{
    public static DarkWebMonitorSubscription ToDarkWebMonitorSubscription(
        this DarkWebMonitorSubscriptionCoreModel subscriptionCoreModel)
    {
        // Arguments are positional and must stay in the constructor's order: ID, Email, Enabled,
        // then status.
        return new DarkWebMonitorSubscription(
            subscriptionCoreModel.ID,
            subscriptionCoreModel.Email,
            subscriptionCoreModel.Enabled,
            subscriptionCoreModel.VerificationStatusContract.ToVerificationStatus());
    }

    public static DarkWebMonitorSubscription[] ToDarkWebMonitorSubscriptions(
        this DarkWebMonitorSubscriptionCoreModel[] subscriptionCoreModels)
    {
        // Keeps the input order and length; an empty array gives an empty array.
        return subscriptionCoreModels.Select(ToDarkWebMonitorSubscription).ToArray();
    }

    /// <summary>
    /// Null stays null (the primary account); an unrecognised value is NotAssigned.
    /// </summary>
    public static DarkWebMonitorSubscriptionVerificationStatus? ToVerificationStatus(
        this DarkWebMonitorSubscriptionVerificationStatusContract? verificationStatusContract)
    {
        // The null arm must come before the discard, because the discard also matches null and
        // would otherwise give NotAssigned.
        return verificationStatusContract switch
        {
            DarkWebMonitorSubscriptionVerificationStatusContract.Pending => DarkWebMonitorSubscriptionVerificationStatus.Pending,
            DarkWebMonitorSubscriptionVerificationStatusContract.Verified => DarkWebMonitorSubscriptionVerificationStatus.Verified,
            null => null,
            _ => DarkWebMonitorSubscriptionVerificationStatus.NotAssigned,
        };
    }
}
