/*
 * One category of a referrer together with its URL entries.
 */
namespace ThreatProtection.Wrapper.Contracts.UrlMonitor
{
    public class WrapperReferrerInfo
    {
        public string Category { get; set; }
        public WrapperUrlInfo[] Urls { get; set; }
    }
}
