/*
 * Opens the threat-protection privacy policy and terms of service in the browser, reading each
 * link from remote configuration.
 */
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.ThreatProtection
{
    public class ThreatProtectionPrivacyViewModel : Screen
    {
        private readonly IBrowser _browser;
        private readonly IRemoteConfigSettingsManager _remoteConfig;

        public ThreatProtectionPrivacyViewModel(IBrowser browser, IRemoteConfigSettingsManager remoteConfig)
        {
            _browser = browser;
            _remoteConfig = remoteConfig;
        }

        public async Task PrivacyPolicy()
        {
            // The URL is fetched again on every call, so a changed remote value takes effect
            // without reopening the view.
            var url = await _remoteConfig.GetThreatProtectionPrivacyPolicyUrl();
            await _browser.Open(url);
        }

        public async Task TermsOfService()
        {
            var url = await _remoteConfig.GetThreatProtectionTermsOfServiceUrl();
            await _browser.Open(url);
        }
    }
}
