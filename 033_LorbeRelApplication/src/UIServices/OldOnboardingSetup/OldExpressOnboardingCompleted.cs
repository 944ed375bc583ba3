/*
 * Analytics event for the finish button on the express setup screen. It carries the onboarding
 * features it was created with and reports no value.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.OldOnboarding;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public sealed class OldExpressOnboardingCompleted(IEnumerable<IOldOnboardingFeature> features) : IAnalyticsEvent
{
    public IEnumerable<IOldOnboardingFeature> Features { get; } = features;
    public string FromReference => "onboarding_express_setup";
    public string ItemName => "finish";
    public object? Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
}
