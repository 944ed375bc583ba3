/*
 * Describes one URL entry: its id, URL text, filter state and a DateTimeOffset timestamp, which
 * keeps the UTC offset.
 */
namespace ThreatProtectionService.Core.Models.UrlMonitor
{
    using ThreatProtectionService.Core.Enums;
    using System;

    public class UrlInfo
    {
        public int UrlId { set; get; }

        public string Url { get; set; }

        public ReferrerFilterState FilterState { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }
}
