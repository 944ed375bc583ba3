/*
 * Analytics event for the express onboarding setup's "next" button. It carries the onboarding
 * features given to its constructor, plus a fixed source reference, a button item type and no
 * value.
 */
using System.Collections.Generic;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Onboarding;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

public sealed class ExpressOnboardingCompleted : IAnalyticsEvent
{
    public IEnumerable<IOnboardingFeature> Features { get; }
    public string FromReference => "onboarding_express_setup";
    public string ItemName => "next";
    public object? Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;

    public ExpressOnboardingCompleted(IEnumerable<IOnboardingFeature> features)
    {
        Features = features;
    }
}
