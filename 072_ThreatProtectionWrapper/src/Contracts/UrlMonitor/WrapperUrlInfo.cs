/*
 * One URL entry under a referrer, with its id, filter state and timestamp.
 */
namespace ThreatProtection.Wrapper.Contracts.UrlMonitor
{
    public class WrapperUrlInfo
    {
        public int UrlId { get; set; }
        public string Url { get; set; }
        public int FilterState { get; set; }
        public long Timestamp { get; set; }
    }
}
