/*
 * A mutable value type that wraps one sequence of onboarding features, stored exactly as passed to
 * the constructor without copying or null checks.
 */
using System.Collections.Generic;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;

namespace LorbeRel.Application.Core.Services.OnboardingSetup;

public struct ExpressOnboardingCompleted
{
    public IEnumerable<IOnboardingFeature> Features { get; set; }

    public ExpressOnboardingCompleted(IEnumerable<IOnboardingFeature> features)
    {
        Features = features;
    }
}
