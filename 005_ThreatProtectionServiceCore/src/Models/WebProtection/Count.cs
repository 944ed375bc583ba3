/*
 * Two counters, detected and allowed, both starting at zero.
 */
namespace ThreatProtectionService.Core.Models.WebProtection;

public class Count
{
    public int Detected { get; set; }
    public int Allowed { get; set; }
}
