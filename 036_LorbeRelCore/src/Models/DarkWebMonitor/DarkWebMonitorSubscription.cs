/*
 * Mutable subscription view model that can be built from raw values, from a
 * DarkWebMonitorSubscriptionCoreModel, or empty. Every constructor funnels into the four-argument
 * one, so ActiveBreaches and ArchivedBreaches start as empty arrays rather than null. The
 * core-model path copies ID, Email and Enabled and turns the contract status into a view status
 * through the ToVerificationStatus extension.
 */
using LorbeRel.Core.Extensions;

namespace LorbeRel.Core.Models.DarkWebMonitor;

public class DarkWebMonitorSubscription
{
    public DarkWebMonitorSubscription(
        int id,
        string email,
        bool isEnabled,
        DarkWebMonitorSubscriptionVerificationStatus? verificationStatus)
    {
        Id = id;
        Email = email;
        IsEnabled = isEnabled;
        VerificationStatus = verificationStatus;
        ActiveBreaches = [];
        ArchivedBreaches = [];
    }

    public int Id { get; set; }

    public string Email { get; set; }

    public bool IsEnabled { get; set; }

    public DarkWebMonitorSubscriptionVerificationStatus? VerificationStatus { get; set; }

    public DarkWebMonitorBreach[] ActiveBreaches { get; set; }

    public DarkWebMonitorBreach[] ArchivedBreaches { get; set; }

    public DarkWebMonitorSubscription(DarkWebMonitorSubscriptionCoreModel subscriptionCoreModel)
        : this(
            subscriptionCoreModel.ID,
            subscriptionCoreModel.Email,
            subscriptionCoreModel.Enabled,
            subscriptionCoreModel.VerificationStatusContract.ToVerificationStatus())
    {
    }

    /// <summary>
    /// Yields Id 0, a null Email, a disabled flag and no verification status.
    /// </summary>
    public DarkWebMonitorSubscription()
        : this(0, default, false, default)
    {
    }
}
