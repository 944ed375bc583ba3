/*
 * Registers the express onboarding view models with the container. The main screen and the older
 * express onboarding screen go through Singletons(). The page view models, including the language
 * button and the older auto-connect page, go through Transients().
 */
using Autofac;
using LorbeRel.Application.ViewModels.LanguageControl;
using LorbeRel.Application.ViewModels.Onboarding;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    public class ExpressOnboardingModule : Module
    {
        /// <summary>
        /// Both Singletons() chains are set up in the same Load call, so every view model here
        /// becomes available together.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<ExpressOnboardingViewModel>(null, true, true, false);

            // LanguageButtonViewModel is the only entry in this chain that passes true for the
            // second flag.
            builder.Transients()
                .Add<AutoConnectOnboardingFeatureViewModel>(null, false, false, false)
                .Add<ExpressOnboardingFinishedViewModel>(null, false, false, false)
                .Add<OnboardingPromotionalViewModel>(null, false, false, false)
                .Add<LanguageButtonViewModel>(null, false, true, false)
                // the older express onboarding's auto-connect page
                .Add<LorbeRel.Application.ViewModels.OldOnboarding.OldAutoConnectOnboardingFeatureViewModel>(null, false, false, false);

            // the older express onboarding, one instance as the current one
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.OldOnboarding.OldExpressOnboardingViewModel>(null, true, true, false);
        }
    }
}
