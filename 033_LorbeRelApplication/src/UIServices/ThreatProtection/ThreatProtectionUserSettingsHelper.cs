/*
 * Reads and migrates the app settings that control threat protection. IsThreatProtectionEnabled
 * counts protection as on when any feature flag is set, and counts vulnerability detection only if
 * the feature config enables it. ConvertFromLegacySettings replaces the legacy threat protection
 * flag with the web and file flags and then clears it. MigrateVulnerabilityDetectionSettings runs
 * once: it turns on vulnerability detection for users who already had web or file protection and
 * records that the migration ran.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionUserSettingsHelper : IThreatProtectionUserSettingsHelper
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IThreatProtectionFeatureConfig _featureConfig;
        
        public ThreatProtectionUserSettingsHelper(IAppSettingsManager appSettingsManager,
            IThreatProtectionFeatureConfig featureConfig)
        {
            _appSettingsManager = appSettingsManager;
            _featureConfig = featureConfig;
        }

        public async Task<bool> IsThreatProtectionEnabled()
        {
            var settings = _appSettingsManager.Get();
            // For example, with web and file off and vulnerability detection on, the result is
            // true only when the feature config enables vulnerability detection.
            if (await _featureConfig.IsVulnerabilityDetectionEnabled())
            {
                return settings.ThreatProtectionWebProtectionEnabled
                       || settings.ThreatProtectionFileProtectionEnabled
                       || settings.ThreatProtectionVulnerabilityDetectionEnabled;
            }
            return settings.ThreatProtectionWebProtectionEnabled
                   || settings.ThreatProtectionFileProtectionEnabled;
        }

        public void ConvertFromLegacySettings()
        {
            // The legacy flag is cleared at the end, so each time it is set the conversion runs
            // only once; later calls return here.
            if (!_appSettingsManager.Get().ThreatProtectionEnabled)
            {
                return;
            }
            // File protection carries over only if the legacy file flag was set, while web
            // protection is always turned on below.
            if (_appSettingsManager.Get().FileProtectionEnabled)
            {
                _appSettingsManager.Save(x => x.ThreatProtectionFileProtectionEnabled = true);
            }
            // Web is enabled and the legacy flag cleared in one save, so the next call sees the
            // flag already cleared.
            _appSettingsManager.Save(x =>
            {
                x.ThreatProtectionWebProtectionEnabled = true;
                x.ThreatProtectionEnabled = false;
            });
        }

        public async Task MigrateVulnerabilityDetectionSettings()
        {
            if (!await _featureConfig.IsVulnerabilityDetectionEnabled())
            {
                return;
            }
            if (!await _featureConfig.CanMigrateUserSettingsForVulnerabilityDetection())
            {
                return;
            }

            var settings = _appSettingsManager.Get();
            // The marker makes this a one-time step. It is saved even when neither web nor file
            // was on, so enabling them later does not turn on vulnerability detection.
            if (settings.ThreatProtectionVulnerabilityDetectionSettingsMigrated)
            {
                return;
            }
            if (settings.ThreatProtectionWebProtectionEnabled
                || settings.ThreatProtectionFileProtectionEnabled)
            {
                _appSettingsManager.Save(x => x.ThreatProtectionVulnerabilityDetectionEnabled = true);
            }

            _appSettingsManager.Save(x => x.ThreatProtectionVulnerabilityDetectionSettingsMigrated = true);
        }
    }
}
