/*
 * Registers the breach scanner view models with the container: the deprecated and current screens,
 * the tab view model, and the leaks and cleared-breaches tabs.
 */
using Autofac;
using LorbeRel.Application.ViewModels.BreachScanner;
using LorbeRel.Application.ViewModels.BreachScanner.BreachScannerTabs;
using LorbeRel.Shared.Extensions.Autofac;
using BreachScannerTabViewModel = LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabViewModel;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    internal class BreachScannerModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // BreachScannerTabViewModel here is the Core type named in the using alias, not a type
            // from the BreachScannerTabs namespace.
            builder.Singletons()
                .Add<BreachScannerDeprecatedViewModel>(null, true, true, false)
                .Add<BreachScannerViewModel>(null, true, true, false)
                .Add<BreachScannerTabViewModel>(null, false, false, false)
                .Add<LeaksViewModel>(null, false, false, false)
                .Add<ClearedBreachesViewModel>(null, false, false, false);
        }
    }
}
