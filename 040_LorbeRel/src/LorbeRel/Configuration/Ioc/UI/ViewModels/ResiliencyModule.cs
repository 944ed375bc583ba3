/*
 * Registers two resiliency view models, the pending-restart one as a singleton and the
 * service-failure one as transient, both with all flags false.
 */
using Autofac;
using LorbeRel.Application.ViewModels.Resiliency;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

internal class ResiliencyModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons().Add<ServicePendingRestartViewModel>(null, false, false, false);
        
        builder.Transients().Add<ServiceFailureViewModel>(null, false, false, false);
    }
}
