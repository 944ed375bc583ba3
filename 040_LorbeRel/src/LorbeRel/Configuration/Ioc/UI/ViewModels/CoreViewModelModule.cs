/*
 * Registers the app's general view models with Autofac: two in the Singletons() group and four in
 * the Transients() group, each call passing null and then three flags.
 */
using Autofac;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.ViewModels.FeatureDisclaimer;
using LorbeRel.Application.ViewModels.LanguageControl;
using LorbeRel.Application.ViewModels.Loading;
using LorbeRel.Application.ViewModels.Updates;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

internal class CoreViewModelModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<AppDeprecatedViewModel>(null, true, true, false)

            .Add<ComponentHostDialogViewModel>(null, true, true, false);

        // In this group, only UpdatingViewModel sets the second argument, and LoadingViewModel and
        // ClosingViewModel pass every flag as false.
        builder.Transients()
            .Add<LanguageButtonViewModel>(null, false, true, false)

            .Add<LoadingViewModel>(null, false, false, false)

            .Add<ClosingViewModel>(null, false, false, false)

            .Add<UpdatingViewModel>(null, true, true, false);
    }
}
