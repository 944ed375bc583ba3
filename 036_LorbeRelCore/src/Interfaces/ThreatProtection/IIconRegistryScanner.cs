/*
 * Contract for looking up icons for a batch of vulnerable apps.
 */
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IIconRegistryScanner
    {
        void FindIcons(VulnerableApp[] apps);
    }
}
