using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Extensions;

public static class DarkWebMonitorSummaryExtensions
{
    /// <summary>
    /// The analytics meta counts of a summary: monitored emails and unresolved breaches.
    /// </summary>
    public static DarkWebMonitorEnabledMetaState ToEnabledMetaState(this DarkWebMonitorSummary summary)
        => new(summary.MonitoredEmails, summary.TotalUnresolvedBreaches);
}
