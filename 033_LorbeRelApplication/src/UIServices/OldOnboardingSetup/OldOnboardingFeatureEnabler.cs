/*
 * Saves onboarding features in groups of equal weight. All features in one group save at the same
 * time, and each group starts only after the previous group has finished.
 */
using LorbeRel.Core.Interfaces.OldOnboarding;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public class OldOnboardingFeatureEnabler : IOldOnboardingFeatureEnabler
{
    public async Task SaveFeatures(IEnumerable<IOldOnboardingFeature> onboardingFeatures)
    {
        await SaveFeaturesByWeight(onboardingFeatures);
    }

    private async Task SaveFeaturesByWeight(IEnumerable<IOldOnboardingFeature> onboardingFeatures)
    {
        var listOfFeaturesGroupsWithTheSameWeight = GetFeaturesGroupedByWeight(onboardingFeatures);

        foreach (var features in listOfFeaturesGroupsWithTheSameWeight)
        {
            // If any save in the group fails, the awaited exception ends the loop and the
            // remaining groups are not saved.
            await Task.WhenAll(features.Select(f => f.Save()));
        }
    }

    /// <summary>
    /// Groups follow the order in which each weight first appears in the input; for example,
    /// weights 0, 2, 0 give the group {0, 0} first and then {2}.
    /// </summary>
    private List<IOrderedEnumerable<IOldOnboardingFeature>> GetFeaturesGroupedByWeight(IEnumerable<IOldOnboardingFeature> onboardingFeatures) =>
        onboardingFeatures
            .GroupBy(f => f.Weight)
            .Select(grp => grp.ToList().OrderByDescending(f => f.Weight))
            .ToList();
}
