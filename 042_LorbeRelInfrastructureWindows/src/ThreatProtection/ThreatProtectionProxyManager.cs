/*
 * Points the user's system proxy at the local threat protection host and later puts the user's own
 * proxy back, through the user proxy settings client. Enable and Disable both do nothing when the
 * UseLibmanglerLoki feature config is on, and both read the current proxy settings first so they
 * act only when a change is needed. Disable asks the client to restore the stored previous
 * settings; if that fails it reapplies the proxy values kept in app settings and reports a
 * ProxyHardResetException.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Windows.UserProxySettings;
using Resources = LorbeRel.Resources.Properties.Resources;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection
{
    public class ThreatProtectionProxyManager : IThreatProtectionProxyManager
    {
        private readonly IUserProxySettingsProxyClient _userProxySettingsProxyClient;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly ICrashReporting _crashReporting;
        private readonly IThreatProtectionFeatureConfig _tpFeatureConfig;

        public ThreatProtectionProxyManager(IUserProxySettingsProxyClient userProxySettingsProxyClient,
            IAppSettingsManager appSettingsManager,
            ICrashReporting crashReporting, IThreatProtectionFeatureConfig tpFeatureConfig)
        {
            _userProxySettingsProxyClient = userProxySettingsProxyClient;
            _appSettingsManager = appSettingsManager;
            _crashReporting = crashReporting;
            _tpFeatureConfig = tpFeatureConfig;
            // Fixed loopback host and port; Enable and Disable compare the current host to this
            // exact string, so a proxy set to "localhost:16420" would not count as the threat
            // protection host.
            ThreatProtectionHost = "127.0.0.1:16420";
        }

        public string ThreatProtectionHost { get; }

        public async Task<bool> IsUsingLibmanglerLoki() => await _tpFeatureConfig.UseLibmanglerLoki().ConfigureAwait(false);

        public async Task Enable()
        {
            // Loki shouldn't apply proxy credentials, as there are no other components that will take responsibility to restore the original ones.
            if (await IsUsingLibmanglerLoki().ConfigureAwait(false)) return;
            
            var currentProxySettings = await _userProxySettingsProxyClient.GetProxySettings().ConfigureAwait(false);
            // When the proxy already points here and is enabled, returning early means a repeated
            // Enable does not call ApplyAndStorePreviousProxySettings again with the threat
            // protection host already in place.
            if (currentProxySettings.Host == ThreatProtectionHost && currentProxySettings.Enabled) return;

            await _userProxySettingsProxyClient.ApplyAndStorePreviousProxySettings(ThreatProtectionHost, true).ConfigureAwait(false);
        }

        public async Task<ProxySettings> GetCurrentSettings()
        {
            return await _userProxySettingsProxyClient.GetProxySettings().ConfigureAwait(false);
        }

        public async Task Disable()
        {
            if (await IsUsingLibmanglerLoki().ConfigureAwait(false)) return;

            var currentProxySettings = await _userProxySettingsProxyClient.GetProxySettings().ConfigureAwait(false);
            // The proxy is left alone unless it is still this host and enabled: if something else
            // changed the host or turned the proxy off, Disable restores nothing.
            if (currentProxySettings.Host != ThreatProtectionHost || !currentProxySettings.Enabled) return;

            var restoreSuccess = await _userProxySettingsProxyClient.RestoreProxySettings().ConfigureAwait(false);
            if (!restoreSuccess)
            {
                var appSettings = _appSettingsManager.Get();
                // A missing UserProxyValue becomes an empty string, so the fallback applies an
                // empty host with whatever UserProxyEnabled holds.
                var value = appSettings.UserProxyValue?? string.Empty;
                var enabled = appSettings.UserProxyEnabled;
                var result = await _userProxySettingsProxyClient.ApplyProxySettings(value, enabled).ConfigureAwait(false);
                _crashReporting.SendException(new ProxyHardResetException(($"App restored previous proxy, result:{result} value:{value} enabled:{enabled}")), true, true);
            }
        }
    }
}
