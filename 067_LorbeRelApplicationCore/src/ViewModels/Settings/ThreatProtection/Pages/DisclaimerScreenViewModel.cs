/*
 * Backs the threat protection disclaimer page. The user chooses whether to include a deep scan and
 * then confirms, which publishes a turn-on message carrying that choice on the UI thread. Three
 * link actions each fetch a URL from remote config, record the click in analytics and open the URL
 * in the browser. Every link action keeps that fetch, log, open order, so the analytics event
 * carries the exact URL that gets opened.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.ThreatProtection;
using Action = System.Action;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages
{
    public class DisclaimerScreenViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IBrowser _browser;
        private readonly IRemoteConfigSettingsManager _settingsManager;
        /// <summary>
        /// Bound to the deep scan option. Caliburn's Set raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        private bool _deepScan;

        public DisclaimerScreenViewModel(
            IEventFacade eventFacade,
            IThreatProtectionAnalytics analytics,
            IBrowser browser,
            IRemoteConfigSettingsManager settingsManager)
        {
            _eventFacade = eventFacade;
            _analytics = analytics;
            _browser = browser;
            _settingsManager = settingsManager;
        }

        public bool DeepScan
        {
            get => _deepScan;
            set => Set(ref _deepScan, value);
        }
        
        public void TurnThreatProtectionOn()
        {
            // The publish task is not awaited, so this returns before subscribers handle the
            // message. DeepScan is captured at the moment of the click.
            _eventFacade.PublishOnUIThreadAsync(new TurnOnThreatProtectionFromDisclaimerMessage { DeepScan = DeepScan } );
        }

        public async Task PrivacyPolicy()
        {
            var url = await _settingsManager.GetThreatProtectionPrivacyPolicyUrl();
            // The click is logged before the browser opens, so it is recorded even if opening the
            // URL then fails.
            _analytics.ButtonClicked("threat_protection_disclaimer", "private_policy", url);
            await _browser.Open(url);
        }

        public async Task TermsOfService()
        {
            var url = await _settingsManager.GetThreatProtectionTermsOfServiceUrl();
            _analytics.ButtonClicked("threat_protection_disclaimer", "term_of_service", url);
            await _browser.Open(url);
        }

        public async Task LearnMore()
        {
            var url = await _settingsManager.GetThreatProtectionAboutUrl();
            _analytics.ButtonClicked("threat_protection_disclaimer", "learn_more", url);
            await _browser.Open(url);
        }
    }
}
