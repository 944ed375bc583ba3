/*
 * Describes one URL entry: its id, address, filter state and a timestamp with offset.
 */
using System;

namespace LorbeRel.Core.Models.ThreatProtection
{
    public class UrlInfo
    {
        public int UrlId { get; set; }
        public string Url { get; set; }
        public FilterState FilterState { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
