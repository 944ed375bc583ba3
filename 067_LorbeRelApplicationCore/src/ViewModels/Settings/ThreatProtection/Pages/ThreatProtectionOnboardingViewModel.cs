/*
 * Backs the threat protection onboarding page. Its single action reads the about URL from remote
 * config, logs the click and opens the URL in the browser.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages
{
    public class ThreatProtectionOnboardingViewModel : Screen
    {
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IBrowser _browser;
        private readonly IRemoteConfigSettingsManager _remoteConfig;

        public ThreatProtectionOnboardingViewModel(
            IThreatProtectionAnalytics analytics,
            IBrowser browser,
            IRemoteConfigSettingsManager remoteConfig)
        {
            _analytics = analytics;
            _browser = browser;
            _remoteConfig = remoteConfig;
        }

        public async Task LearnMore()
        {
            var url = await _remoteConfig.GetThreatProtectionAboutUrl();

            // Sends the same screen and button identifiers as the disclaimer page's LearnMore, so
            // both pages report under one analytics event.
            _analytics.ButtonClicked("threat_protection_disclaimer", "learn_more", url);

            await _browser.Open(url);
        }
    }
}
