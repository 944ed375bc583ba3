/*
 * Analytics event reported as the "next" button of the onboarding v2 setup, carrying no value.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public class OnboardingV2Completed : IAnalyticsEvent
    {
        public string FromReference => "onboarding_v2_setup";

        public string ItemName => "next";

        public object Value => null;

        public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
    }
}
