using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Core.Interfaces.Settings
{
    /// <summary>
    /// Keeps the settings the app sends.
    /// </summary>
    public interface IThreatProtectionSettingsStore
    {
        void Update(ThreatProtectionSettings settings);
    }
}
