using System;

namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// A tracker URL detected on a referrer.
    /// </summary>
    public class DetectedUrl
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public bool IsAllowlisted { get; set; }
        public BlockableCategory ThreatCategory { get; set; }
        public int ReferrerId { get; set; }
        public DateTimeOffset TimeStamp { get; set; }
    }
}
