/*
 * ConvertFromLegacySettings is the only synchronous member; the other two run asynchronously.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionUserSettingsHelper
    {
        Task<bool> IsThreatProtectionEnabled();
        void ConvertFromLegacySettings();
        Task MigrateVulnerabilityDetectionSettings();
    }
}
