/*
 * Registers the onboarding V2 view models with the container: the conductor, the VPN, Meshnet and
 * dark web monitor pages, and the loading view model.
 */
using Autofac;
using LorbeRel.Application.ViewModels.OnboardingV2;
using LorbeRel.Application.ViewModels.OnboardingV2.Pages;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    public class OnboardingV2Module : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // The four page view models pass the same explicit flags, while LoadingViewModel uses
            // the helper's defaults.
            builder.Singletons()
                .Add<OnboardingConductorViewModel>(null, true, true, false)
                .Add<VpnViewModel>(null, true, true, false)
                .Add<MeshnetOnboardingViewModel>(null, true, true, false)
                .Add<DarkWebMonitorViewModel>(null, true, true, false)
                // the loading screen the conductor shows between pages
                .Add<LorbeRel.Application.ViewModels.Loading.LoadingViewModel>();
        }
    }
}
