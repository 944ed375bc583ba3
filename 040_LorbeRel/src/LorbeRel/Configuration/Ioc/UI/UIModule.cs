/*
 * Collects the application's UI registrations by registering eleven Autofac modules on one
 * builder, so a host registering this module picks them all up.
 */
using Autofac;
using LorbeRel.Configuration.Ioc.UI.Services;
using LorbeRel.Configuration.Ioc.UI.ViewModels;
using LorbeRel.Application.Ioc;
using BrareVan.LorbeRel.Products;

namespace LorbeRel.Configuration.Ioc.UI;

public sealed class UIModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Autofac applies these modules in the order listed, and where two modules register the
        // same service, the later registration becomes the default.
        builder
            .RegisterModule<CoreServicesModule>()
            .RegisterModule<CoreViewModelModule>()
            .RegisterModule<SettingsModule>()
            .RegisterModule<UserFeedbackModule>()
            .RegisterModule<ResiliencyModule>()
            .RegisterModule<DashboardModule>()
            .RegisterModule<SecurityUiModule>()
            .RegisterModule<AuthenticationModule>()
            .RegisterModule<ProductsModule>()
            .RegisterModule<DedicatedIpModule>()
            .RegisterModule<DedicatedServersModule>();
    }
}
