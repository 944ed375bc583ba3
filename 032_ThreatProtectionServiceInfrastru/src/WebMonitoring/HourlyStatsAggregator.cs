/*
 * Rolls hourly per-category block counts up into one summary per local calendar day. Each hourly
 * entry's UTC timestamp is converted to a local date. Each category id is resolved against the
 * supplied category list and added to one of four counters. The per-day totals are returned sorted
 * by date, oldest first.
 */
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Core.Interfaces.WebMonitor;
using ThreatProtectionService.Core.Models.WebMonitor;

namespace ThreatProtectionService.Infrastructure.WebMonitoring;

public class HourlyStatsAggregator : IHourlyStatsAggregator
{
    public WebProtectionDailySummary[] Aggregate(
        List<HourlyCategoryStats> hourlyStats,
        WebCategory[] categories)
    {
        // No input gives an empty array without touching time zone data.
        if (hourlyStats.Count == 0)
        {
            return [];
        }

        Dictionary<DateOnly, DailyCounts> perDay = [];
        foreach (var entry in hourlyStats)
        {
            var date = ToLocalDate(entry.UnixTimestampUtc);
            // DailyCounts is a struct, so this yields a copy, all zeros for a date not seen yet.
            // The write-back at the end of the loop is what stores the updated totals.
            var counts = perDay.GetValueOrDefault(date);

            foreach (var (categoryId, count) in entry.CategoryCounts)
            {
                // An id with no matching category, or a category outside the four below, matches
                // no case and its count is dropped from every total.
                var manglerCategory = Array.Find(categories, c => c.Id == (int)categoryId)
                    ?.Category
                    .ToManglerCategory();

                switch (manglerCategory)
                {
                    // In the Mangler data, AD category includes all kinds of ads
                    case ManglerCategory.Ad:
                        counts.AdsBlocked += (int)count;
                        break;
                    // In the Mangler data, Spy category includes all kinds of trackers
                    case ManglerCategory.Spy:
                        counts.TrackersBlocked += (int)count;
                        break;
                    case ManglerCategory.Malicious:
                        counts.MaliciousWebsitesBlocked += (int)count;
                        break;
                    // In the Mangler data, Fraud category includes all kinds of scam websites
                    case ManglerCategory.Fraud:
                        counts.ScamWebsitesBlocked += (int)count;
                        break;
                }
            }

            // Without this assignment every increment above would be lost, because they modify
            // only the local copy.
            perDay[date] = counts;
        }

        return perDay
            .OrderBy(kvp => kvp.Key)
            .Select(kvp => new WebProtectionDailySummary
            {
                Date = kvp.Key.ToDateTime(TimeOnly.MinValue),
                AdsBlocked = kvp.Value.AdsBlocked,
                TrackersBlocked = kvp.Value.TrackersBlocked,
                MaliciousWebsitesBlocked = kvp.Value.MaliciousWebsitesBlocked,
                ScamWebsitesBlocked = kvp.Value.ScamWebsitesBlocked,
            })
            .ToArray();
    }

    private static DateOnly ToLocalDate(long unixTimestampUtc)
    {
        // Clears cached time zone data so TimeZoneInfo.Local reflects a zone change made while the
        // process runs.
        TimeZoneInfo.ClearCachedData();

        // Example: timestamp 0 is 1970-01-01 00:00 UTC; with a local zone of UTC-5 that becomes
        // 1969-12-31 19:00, so the hour counts toward 1969-12-31.
        var utcDateTime = DateTimeOffset.FromUnixTimeSeconds(unixTimestampUtc).UtcDateTime;
        var localDateTime = TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, TimeZoneInfo.Local);
        return DateOnly.FromDateTime(localDateTime);
    }

    /// <summary>
    /// Mutable value-type accumulator, one per date in the dictionary.
    /// </summary>
    private struct DailyCounts
    {
        public int AdsBlocked;
        public int TrackersBlocked;
        public int MaliciousWebsitesBlocked;
        public int ScamWebsitesBlocked;
    }
}
