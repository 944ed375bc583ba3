/*
 * Unknown (0) is the default value and is separate from None (1).
 */
namespace ThreatProtection.Contracts.Ipc.Models
{
    public enum ThreatTypeDto
    {
        Unknown,
        None,
        Malware
    }
}
