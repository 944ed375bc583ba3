/*
 * Registers the dedicated-server security suite card view model in the Singletons() group, with
 * every flag false.
 */
using Autofac;
using LorbeRel.Application.ViewModels.DedicatedServers;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

public class DedicatedServersModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons().Add<DedicatedServerSecuritySuiteCardViewModel>(null, false, false, false);
    }
}
