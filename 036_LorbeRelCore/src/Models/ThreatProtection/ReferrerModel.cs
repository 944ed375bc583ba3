using System;

namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// A referrer (site) as the service reports it, with its blocked and allowed counts.
    /// </summary>
    public class ReferrerModel
    {
        public int ReferrerId { get; set; }
        public string ReferrerName { get; set; }
        public FilterState FilterState { get; set; }
        public int BlockedCount { get; set; }
        public int AllowedCount { get; set; }
        public int StatsBlockCount { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
