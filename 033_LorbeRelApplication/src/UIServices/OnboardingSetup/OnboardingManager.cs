/*
 * Serves the onboarding screens: it opens the Threat Protection privacy and terms pages and the
 * Meshnet learn-more page through URL helpers. It saves the chosen onboarding features in weight
 * order and then announces that they were saved. It marks onboarding completed in app settings and
 * reports whether default auto-connect was chosen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Services.OnboardingV2;
using LorbeRel.Application.UIServices.OnboardingSetup.Features;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.OnboardingV2;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public class OnboardingManager : IOnboardingManager
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IOpenMeshnetUrl _openMeshnetUrl;
        private readonly IOpenThreatProtectionUrl _openThreatProtectionUrl;
        private readonly IEventFacade _eventFacade;

        public OnboardingManager(
            IAppSettingsManager appSettingsManager,
            IOpenMeshnetUrl openMeshnetUrl,
            IOpenThreatProtectionUrl openThreatProtectionUrl,
            IEventFacade eventFacade)
        {
            _appSettingsManager = appSettingsManager;
            _openMeshnetUrl = openMeshnetUrl;
            _openThreatProtectionUrl = openThreatProtectionUrl;
            _eventFacade = eventFacade;
        }

        public async Task OpenPrivacyPolicy()
        {
            await _openThreatProtectionUrl.OpenThreatProtectionPrivacyPolicy();
        }

        public async Task OpenTermsOfService()
        {
            await _openThreatProtectionUrl.OpenThreatProtectionTermsOfService();
        }

        public async Task OpenLearnMoreMeshnet()
        {
            await _openMeshnetUrl.OpenLearnMoreMeshnet();
        }

        public async Task SaveSettings(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            await SaveFeaturesByWeight(onboardingFeatures);
        }

        /// <summary>
        /// Features are saved one weight group at a time, in ascending weight. Saves inside a group
        /// run concurrently, and the next group starts only after all of them finish. Example:
        /// weights 2, 1, 1 save the two weight-1 features together, then the weight-2 one. A
        /// failing save stops the later groups.
        /// </summary>
        private async Task SaveFeaturesByWeight(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            var featuresByWeight = GetFeaturesGroupedByWeight(onboardingFeatures);

            foreach (var feature in featuresByWeight)
            {
                await Task.WhenAll(feature.Select(f => f.Save()));
            }

            // The publish is not awaited, so SaveSettings returns without waiting for the
            // ExpressOnboardingFeaturesSaved handlers.
            _eventFacade.PublishAsync(new ExpressOnboardingFeaturesSaved()).SafeIgnore();
        }

        public void SetOnboardingAsCompleted()
        {
            _appSettingsManager.Save(settings => settings.OnboardingCompleted = true);
        }

        public bool IsAutoConnectEnabled(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            // Single throws unless exactly one AutoConnectOnboardingFeature is in the set. The
            // result is true only when its chosen items include AutoConnectType.Default.
            return onboardingFeatures.OfType<AutoConnectOnboardingFeature>().Single().Items.Contains(LorbeRel.Core.Models.Settings.AutoConnectType.Default);
        }

        /// <summary>
        /// Groups are taken in ascending weight order. Inside a group every weight is equal, so the
        /// sort leaves the group's order unchanged.
        /// </summary>
        private List<IOrderedEnumerable<IOnboardingFeature>> GetFeaturesGroupedByWeight(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            // GroupBy keeps the input order inside each group, and ToList builds the grouping once
            // so each group is not recomputed when iterated.
            return onboardingFeatures
                .GroupBy(f => f.Weight)
                .OrderBy(grp => grp.Key)
                .Select(grp => grp.ToList().OrderByDescending(f => f.Weight))
                .ToList();
        }
    }
}
