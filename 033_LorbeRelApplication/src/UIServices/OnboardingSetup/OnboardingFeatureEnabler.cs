using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Shared;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

[RegisterSingleton(typeof(IOnboardingFeatureEnabler))]
public class OnboardingFeatureEnabler : IOnboardingFeatureEnabler
{
    private readonly IEventFacade _eventFacade;

    public OnboardingFeatureEnabler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task SaveFeatures(IEnumerable<IOnboardingFeature> onboardingFeatures)
    {
        await SaveFeaturesByWeight(onboardingFeatures);
    }

    private async Task SaveFeaturesByWeight(IEnumerable<IOnboardingFeature> onboardingFeatures)
    {
        // Features sharing a Weight are saved together, and each group waits for the one before
        // it. Groups are taken in ascending order of weight, so the sequence is set by weight
        // value rather than by input order.
        List<IOrderedEnumerable<IOnboardingFeature>> grouped = GetFeaturesGroupedByWeight(onboardingFeatures);

        foreach (var group in grouped)
        {
            await Task.WhenAll(group.Select(f => f.Save()));
        }

        // Published only once every group has saved. It is not awaited, so a failing handler never
        // fails the save.
        _eventFacade.PublishAsync<ExpressOnboardingFeaturesSaved>(new()).SafeIgnore();
    }

    private List<IOrderedEnumerable<IOnboardingFeature>> GetFeaturesGroupedByWeight(
        IEnumerable<IOnboardingFeature> onboardingFeatures)
    {
        // Every item in a group has the same Weight, so the OrderByDescending does not change
        // order within a group.
        return onboardingFeatures.GroupBy(f => f.Weight)
            .OrderBy(grp => grp.Key)
            .Select(grp => grp.ToList().OrderByDescending(f => f.Weight))
            .ToList();
    }
}
