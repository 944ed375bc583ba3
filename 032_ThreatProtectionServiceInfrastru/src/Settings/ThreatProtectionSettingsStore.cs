using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Infrastructure.Settings
{
    /// <summary>
    /// Holds the settings the app last sent; the features read them on their next start.
    /// </summary>
    public class ThreatProtectionSettingsStore : IThreatProtectionSettings, IThreatProtectionSettingsStore
    {
        private volatile ThreatProtectionSettings _settings = new ThreatProtectionSettings();

        public ThreatProtectionSettings Get() => _settings;

        public void Update(ThreatProtectionSettings settings)
        {
            _settings = settings;
        }
    }
}
