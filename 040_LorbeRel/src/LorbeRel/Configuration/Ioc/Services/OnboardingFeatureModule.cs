/*
 * Registers the onboarding services with the container: feature objects, the initializer and
 * handlers, state providers, configurators and the feature enablers. Most go through the
 * Singletons() helper and a few through the Transients() helper. AutoConnect, KillSwitch,
 * ThreatProtection and Meshnet are all registered against IOnboardingFeature, so a collection of
 * that service holds all of them. The older onboarding's enabler and kill switch feature are
 * registered next to the current ones.
 */
using Autofac;
using LorbeRel.Application.Services.OnboardingV2;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Application.UIServices.OnboardingSetup.Features;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Services
{
    internal class OnboardingFeatureModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Every entry here passes explicit flag values except the last three, which use the
            // helper's defaults.
            builder.Singletons()
                .Add<AutoConnectOnboardingFeature, IOnboardingFeature>(null, true, true, false)
                .Add<KillSwitchOnboardingFeature, IOnboardingFeature>(null, true, true, false)
                .Add<ThreatProtectionOnboardingFeature, IOnboardingFeature>(null, false, true, false)
                .Add<MeshnetOnboardingFeature, IOnboardingFeature>(null, true, true, false)
                .Add<OnboardingInitializer>(null, true, false, false)
                .Add<OnboardingNotificationHandler>(null, true, false, false)
                .Add<OnboardingFinishStateHandler>(null, true, false, false)
                .Add<OnboardingAbTestingManager, IOnboardingAbTestingManager>(null, false, false, false)
                .Add<OnboardingVisibilityConfigurator, IOnboardingVisibilityConfigurator>(null, false, false, false)
                .Add<UserOnboardingStateProvider, IUserOnboardingStateProvider>(null, true, false, false)
                .Add<OnboardingFeatureConfigurator>(null, true, false, false)
                // the feature saver the express onboarding takes (marked RegisterSingleton
                // for IOnboardingFeatureEnabler), and the older express onboarding's saver and kill switch
                .Add<OnboardingFeatureEnabler, IOnboardingFeatureEnabler>()
                .Add<LorbeRel.Application.UIServices.OldOnboardingSetup.OldOnboardingFeatureEnabler, LorbeRel.Core.Interfaces.OldOnboarding.IOldOnboardingFeatureEnabler>()
                .Add<LorbeRel.Application.UIServices.OldOnboardingSetup.Features.KillSwitchOldOnboardingFeature>();

            // These types go through Transients() rather than Singletons(). If they are moved to
            // the other chain, they would be shared and no longer created on each resolve.
            builder.Transients()
                .Add<UserOnboardedHandler>(null, true, false, false)
                .Add<OnboardingManager, IOnboardingManager>(null, false, false, false)
                .Add<OpenMeshnetUrl, IOpenMeshnetUrl>(null, false, false, false)
                .Add<LanguageSettingsConsolidator>(null, true, false, false);
        }
    }
}
