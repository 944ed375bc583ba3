/*
 * Counts for one day of blocked ads, trackers, malicious websites and scam websites.
 */
namespace ThreatProtection.Contracts.WebProtection;

public class WebProtectionDailySummary
{
    public DateTime Date { get; set; }
    public int AdsBlocked { get; set; }
    public int TrackersBlocked { get; set; }
    public int MaliciousWebsitesBlocked { get; set; }
    public int ScamWebsitesBlocked { get; set; }
}
