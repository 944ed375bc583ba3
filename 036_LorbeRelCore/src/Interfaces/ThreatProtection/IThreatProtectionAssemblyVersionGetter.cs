/*
 * One synchronous call that returns the version as a string.
 */
namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionAssemblyVersionGetter
    {
        string GetAssemblyVersion();
    }
}
