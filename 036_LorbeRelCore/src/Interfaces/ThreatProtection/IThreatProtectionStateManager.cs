/*
 * A single readable and writable bool, so any holder of the interface may change it.
 */
namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionStateManager
    {
        bool VulnerabilityDetectionAvailable { get; set; }
    }
}
