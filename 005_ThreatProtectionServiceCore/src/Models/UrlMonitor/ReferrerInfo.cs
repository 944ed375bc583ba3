/*
 * Groups an array of UrlInfo entries under one category string.
 */
namespace ThreatProtectionService.Core.Models.UrlMonitor
{
    public class ReferrerInfo
    {
        public string Category { get; set; }

        public UrlInfo[] Urls { set; get; }
    }
}
