using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Extensions;

public static class DarkWebMonitorSummaryExtensions
{
    /// <summary>
    /// The analytics meta counts of a summary: monitored emails and unresolved breaches.
    /// </summary>
    public static DarkWebMonitorEnabledMetaState ToEnabledMetaState(this DarkWebMonitorSummary summary)
        => new(summary.MonitoredEmails, summary.TotalUnresolvedBreaches);

    /// <summary>
    /// The domain summary of the API's subscription summary; the email block must be present.
    /// </summary>
    public static DarkWebMonitorSummary ToDarkWebMonitorSummary(this DarkWebMonitorSubscriptionSummaryContract contract)
        => new()
        {
            UserID = contract.UserID,
            PrimaryEmail = contract.PrimaryEmail,
            MonitoredEmails = contract.Subscriptions.Email.Monitored,
            TotalEmails = contract.Subscriptions.Email.Total,
            VerificationPendingEmails = contract.Subscriptions.Email.VerificationPending,
            TotalBreaches = contract.Subscriptions.Email.Breaches,
            TotalUnresolvedBreaches = contract.TotalUnresolvedBreaches,
        };
}
