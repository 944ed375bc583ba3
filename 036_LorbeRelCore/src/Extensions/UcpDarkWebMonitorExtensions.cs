using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Extensions;

public static class UcpDarkWebMonitorExtensions
{
    /// <summary>
    /// Flattens the response. Email counts come from Subscriptions.Email, but unresolved breaches
    /// come from the top-level total, not the email block.
    /// </summary>
    public static DarkWebMonitorSummary ToDarkWebMonitorSummary(this DarkWebMonitorSubscriptionSummaryContract response)
    {
        return new DarkWebMonitorSummary
        {
            UserID = response.UserID,
            PrimaryEmail = response.PrimaryEmail,
            TotalEmails = response.Subscriptions.Email.Total,
            MonitoredEmails = response.Subscriptions.Email.Monitored,
            VerificationPendingEmails = response.Subscriptions.Email.VerificationPending,
            TotalBreaches = response.Subscriptions.Email.Breaches,
            TotalUnresolvedBreaches = response.TotalUnresolvedBreaches
        };
    }

    /// <summary>
    /// Keeps only the monitored-email and unresolved-breach counts from the summary.
    /// </summary>
    public static DarkWebMonitorEnabledMetaState ToEnabledMetaState(this DarkWebMonitorSummary summary)
    {
        return new DarkWebMonitorEnabledMetaState(summary.MonitoredEmails, summary.TotalUnresolvedBreaches);
    }

    /// <summary>
    /// Returns true, meaning invalid, when any of the six fields is missing.
    /// </summary>
    public static bool IsInvalidUcpDarkWebMonitorPayload(this NotificationCenterPayload payload)
    {
        // Null-conditional access makes a missing Message, Data or Event count as missing
        // attributes instead of throwing.
        var eventAttributes = payload.Message?.Data?.Event?.Attributes;
        var notification = payload.Message?.UserNotification;

        return eventAttributes is null
            || eventAttributes.Url is null
            || eventAttributes.Cta is null
            || notification is null
            || notification.Body is null
            || notification.Title is null;
    }
}
