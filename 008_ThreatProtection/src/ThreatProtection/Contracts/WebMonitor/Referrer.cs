namespace ThreatProtection.Contracts.WebMonitor;

/// <summary>
/// A site that led to detected URLs; the web protection lists them per referrer.
/// </summary>
public class Referrer
{
    public int ReferrerId { get; set; }
}
