using Autofac;
using LorbeRel.Application.UIServices.LeapOnboarding;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Core;

/// <summary>
/// Registers the leap onboarding state: whether the user still needs it, whether a promotion may be
/// offered, and the completion signal the onboarding screen waits on.
/// </summary>
internal class LeapOnboardingModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<UserOnboardingStateProvider, IUserOnboardingStateProvider>()
            .Add<PromotionOnboardingAvailabilityProvider, IPromotionOnboardingAvailabilityProvider>()
            .Add<OnboardingCompletionState>()
            .Add<global::LorbeRel.Application.Services.Onboarding.BestServerProvider, global::LorbeRel.Application.Services.Onboarding.IBestServerProvider>();
    }
}
