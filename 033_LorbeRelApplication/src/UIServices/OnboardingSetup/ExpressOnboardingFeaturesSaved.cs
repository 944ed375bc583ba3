/*
 * Analytics event for the "save" button on the finished express setup. Every property is a
 * constant, so instances carry no data.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

public class ExpressOnboardingFeaturesSaved : IAnalyticsEvent
{
    public string FromReference => "onboarding_express_setup_finished";
    public string ItemName => "save";
    public object? Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
}
