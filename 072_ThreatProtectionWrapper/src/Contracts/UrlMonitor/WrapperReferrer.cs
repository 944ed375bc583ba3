/*
 * Per-referrer statistics row from the native stats reply, mapped to Referrer. FilterState is a
 * plain int, not LibmanglerUserFilterState.
 */
namespace ThreatProtection.Wrapper.Contracts.UrlMonitor
{
    public class WrapperReferrer
    {
        public string Referer { get; set; }
        public int RefererId { get; set; }
        public int FilterState { get; set; }
        public int BlockedCount { get; set; }
        public int AllowedCount { get; set; }
        public int StatsBlockCount { get; set; }
        public long Timestamp { get; set; }
    }
}
