using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Models.WebMonitor;

namespace ThreatProtectionService.Core.Interfaces.WebMonitor;

/// <summary>
/// Sums the library's hourly block counts into one summary per local day.
/// </summary>
public interface IHourlyStatsAggregator
{
    WebProtectionDailySummary[] Aggregate(List<HourlyCategoryStats> hourlyStats, WebCategory[] categories);
}
