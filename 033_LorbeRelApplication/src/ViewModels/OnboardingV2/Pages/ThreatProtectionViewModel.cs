/*
 * Onboarding page for Threat Protection, holding the user's opt-in choice and starting the feature
 * when the onboarding flow applies preferences. If the opt-in is set, ApplyFeaturePreferences asks
 * the browser demander whether a pause applies and then starts all features, leaving out web
 * protection in that case. The page can also open the privacy policy and terms of service links.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Services.OnboardingV2;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.OnboardingV2;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.OnboardingV2.Pages
{
    public class ThreatProtectionViewModel : Screen, IOnboardingPage
    {
        private readonly IOpenThreatProtectionUrl _openThreatProtectionUrl;
        private readonly IThreatProtectionManager _threatProtectionManager;
        private readonly IThreatProtectionFirefoxDemander _demander;
        private readonly ILogger<ThreatProtectionViewModel> _logger;

        /// <summary>
        /// Backing field for the opt-in switch; it starts false, so the true assigned in the
        /// constructor raises a change notification.
        /// </summary>
        private bool _isEnabled;

        public ThreatProtectionViewModel(
            IOpenThreatProtectionUrl url, 
            IThreatProtectionManager threatProtectionManager,
            IThreatProtectionFirefoxDemander demander,
            ILogger<ThreatProtectionViewModel> logger)
        {
            _openThreatProtectionUrl = url;
            _threatProtectionManager = threatProtectionManager;
            _demander = demander;
            _logger = logger;
            IsEnabled = true;
        }

        /// <summary>
        /// Identifies which onboarding feature this page controls.
        /// </summary>
        public OnboardingFeature Feature { get; } = OnboardingFeature.ThreatProtection;

        /// <summary>
        /// Uses the class name rather than translated text.
        /// </summary>
        public string Title { get; } = nameof(ThreatProtectionViewModel);

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                NotifyOfPropertyChange(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Returns without doing anything when the user turned the feature off on this page.
        /// </summary>
        public async Task ApplyFeaturePreferences()
        {
            if (!IsEnabled)
            {
                return;
            }

            // Start failures are logged and swallowed, so the caller's await never sees an
            // exception from here.
            try
            {
                await StartThreatProtection();
            }
            catch(Exception e)
            {
                _logger.LogError(e, "Failed to start ThreatProtection");
            }
        }

        private async Task StartThreatProtection()
        {
            // The demand query must finish first, because its answer decides whether web
            // protection is skipped.
            var demandType = await _demander.QueryDemandApplies();
            // Marks the call as coming from onboarding; only a Pause demand skips web protection,
            // and any other result starts it along with the rest.
            await _threatProtectionManager.StartAllFeatures(
                false,
                ThreatProtectionFeatureCallerOrigin.Onboarding,
                skipWebProtection: demandType == DemandType.Pause);
        }

        public async Task PrivacyPolicy()
        {
            await _openThreatProtectionUrl.OpenThreatProtectionPrivacyPolicy();
        }

        public async Task TermsOfService()
        {
            await _openThreatProtectionUrl.OpenThreatProtectionTermsOfService();
        }
    }
}
