/*
 * Builds the ordered list of onboarding pages to show for the current user. The constructor merges
 * the injected pages with the onboarding zone's steps that are pages, once.
 * GetOnboardingPagesOrdered then reads feature ids from the feature config and maps each id to its
 * page. It then drops pages whose feature the user has no service for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.FeatureConfig;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public class OnboardingFeatureConfigurator : IOnboardingFeatureConfigurator
    {
        private readonly IOnboardingFeatureConfig _config;
        private readonly IEnumerable<IOnboardingPage> _pages;
        private readonly ICurrentUser _currentUser;

        public OnboardingFeatureConfigurator(
            IOnboardingFeatureConfig config,
            ICurrentUser currentUser,
            IEnumerable<IOnboardingPage> pages,
            IOnboardingZoneItems onboardingZoneItems)
        {
            _config = config;
            // Union drops pages that are equal by default equality, so a page both injected and
            // listed as a zone step appears once; ToArray fixes the set so later lookups don't
            // re-enumerate the sources.
            _pages = pages.Union(onboardingZoneItems.OnboardingSteps.OfType<IOnboardingPage>()).ToArray();
            _currentUser = currentUser;
        }

        public async Task<LinkedList<IOnboardingPage>> GetOnboardingPagesOrdered()
        {
            LinkedList<IOnboardingPage> pagesToShow = new();
            var featuresToShow = await GetOnboardingPagesOrderedByFeatureConfig();
            // The filter keeps the config's order: with config ids for pages A, B, C and no
            // Meshnet service for B, the list is A, C.
            pagesToShow.AddRange(GetOnlySubscribed(featuresToShow));

            return pagesToShow;
        }

        private IEnumerable<IOnboardingPage> GetOnlySubscribed(List<IOnboardingPage> features)
        {
            return features.Where(page => IsSubscribed(page.Feature));
        }

        private async Task<List<IOnboardingPage>> GetOnboardingPagesOrderedByFeatureConfig()
        {
            var features = new List<IOnboardingPage>();

            // ToHashSet removes repeated feature ids from the config, so each feature yields at
            // most one page.
            foreach (var featureName in (await _config.FeaturesToShow()).ToHashSet())
            {
                if (features.All(page => page.Feature != (OnboardingFeature)featureName))
                {
                    // First throws InvalidOperationException when the config names a feature that
                    // no known page has.
                    features.Add(_pages.First(p => p.Feature == (OnboardingFeature)featureName));
                }
            }

            return features;
        }

        /// <summary>
        /// Meshnet and ThreatProtection pages each need their own service; every other feature is
        /// shown only when the VPN service is available.
        /// </summary>
        private bool IsSubscribed(OnboardingFeature feature)
        {
            if (feature == OnboardingFeature.Meshnet)
            {
                return _currentUser.ServiceIsAvailable(ServiceType.Meshnet);
            }

            if (feature == OnboardingFeature.ThreatProtection)
            {
                return _currentUser.ServiceIsAvailable(ServiceType.ThreatProtection);
            }

            return _currentUser.ServiceIsAvailable(ServiceType.Vpn);
        }
    }
}
