/*
 * Describes one referrer: its name and id, filter state, blocked and allowed counters, a separate
 * stats block count, and a timestamp.
 */
namespace ThreatProtectionService.Core.Models.UrlMonitor
{
    using ThreatProtectionService.Core.Enums;
    using System;

    public class Referrer
    {
        public string ReferrerName { set; get; }

        public int ReferrerId { set; get; }

        public ReferrerFilterState FilterState { set; get; }

        public int BlockedCount { set; get; }

        public int AllowedCount { set; get; }

        public int StatsBlockCount { set; get; }

        public DateTimeOffset Timestamp { set; get; }
    }
}
