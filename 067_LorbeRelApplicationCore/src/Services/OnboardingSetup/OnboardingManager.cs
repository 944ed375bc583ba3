/*
 * Saves onboarding options in batches grouped by Weight, awaiting each batch before starting the
 * next, and can run a quick connect first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Core.Interfaces.UiStates;

namespace LorbeRel.Application.Core.Services.OnboardingSetup
{
    public class OnboardingManager : IOnboardingManager
    {
        private readonly IUiVpnConnection _connection;

        public OnboardingManager(IUiVpnConnection connection)
        {
            _connection = connection;
        }

        public async Task SaveSettings(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            var groupedFeaturesList = GetFeaturesGroupedByWeight(onboardingFeatures);

            foreach (var groupedFeatures in groupedFeaturesList)
            {
                // Options inside a batch save concurrently. If any Save throws, WhenAll faults and
                // the later batches are not saved.
                await Task.WhenAll(groupedFeatures.Select(f => f.Save()));
            }
        }

        public async Task ConnectAndSaveSettings(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            await _connection.QuickConnectAsync("quick_connect_onboarding");
            await SaveSettings(onboardingFeatures);
        }

        private List<IOrderedEnumerable<IOnboardingFeature>> GetFeaturesGroupedByWeight(IEnumerable<IOnboardingFeature> onboardingFeatures)
        {
            // Batches follow the order in which each weight first appears in the input, not
            // numeric order. The descending sort inside a batch keeps its order, since all members
            // share one weight. For example, weights 1, 0, 1 give the batch [1, 1] and then [0].
            return onboardingFeatures.GroupBy(f => f.Weight)
                .Select(grp => grp.ToList().OrderByDescending(f => f.Weight)).ToList();
        }
    }
}
