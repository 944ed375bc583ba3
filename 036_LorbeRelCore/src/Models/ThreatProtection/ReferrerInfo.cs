namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// The URLs detected on a referrer in one category.
    /// </summary>
    public class ReferrerInfo
    {
        public string Category { get; set; }
        public UrlInfo[] Urls { get; set; }
    }
}
