using Autofac;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using LorbeRel.Application.UIServices.LeapOnboarding;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Core;

/// <summary>
/// Registers the leap onboarding state: whether the user still needs it, whether a promotion may be
/// offered, and the completion signal the onboarding screen waits on; and the steps of the two
/// onboarding screens: the zone holds the leap screen's, the promotional screen takes its own.
/// </summary>
internal class LeapOnboardingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<UserOnboardingStateProvider, IUserOnboardingStateProvider>()
            .Add<PromotionOnboardingAvailabilityProvider, IPromotionOnboardingAvailabilityProvider>()
            .Add<OnboardingCompletionState>()
            .Add<global::LorbeRel.Application.Services.Onboarding.BestServerProvider, global::LorbeRel.Application.Services.Onboarding.IBestServerProvider>()
            .Add<global::LorbeRel.Application.ViewModels.LeapOnboarding.Steps.QuestionnaireViewModel, ILeapOnboardingStep>(asSelf: true)
            .Add<global::LorbeRel.Application.ViewModels.LeapOnboarding.Steps.DarkWebMonitorViewModel, ILeapOnboardingStep>(asSelf: true)
            .Add<global::LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ConnectionViewModel, ILeapOnboardingStep>(asSelf: true)
            .Add<global::LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ReadyToConnectViewModel, ILeapOnboardingStep>(asSelf: true)
            .Add<global::LorbeRel.Application.ViewModels.OnboardingPromotional.Steps.QuestionnaireViewModel>()
            .Add<global::LorbeRel.Application.ViewModels.OnboardingPromotional.Steps.DarkWebMonitorViewModel>()
            .Add<global::LorbeRel.Application.ViewModels.OnboardingPromotional.Steps.ConnectionViewModel>()
            .Add<global::LorbeRel.Application.ViewModels.OnboardingPromotional.Steps.ReadyToConnectViewModel>();
    }
}
