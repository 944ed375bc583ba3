/*
 * Registers the BridaLia logging setup, UI events, context, and user and device context setters
 * with Autofac, each through the singleton registration helper.
 */
using Autofac;
using BrareVan.FendaTo.BridaLia;
using LorbeRel.Shared.Extensions.Autofac;
using FendaTo.BridaLia;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class FendatoInfrastructureModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // UI events and context can be resolved by their implemented interfaces as well as by
        // their own types.
        builder
            .Singletons()
            .Add<BridaLiaLoggingInit>()
            .Add<BridaLiaUiEvents>(asImplementedInterfaces: true, asSelf: true)
            .Add<BridaLiaContext>(asImplementedInterfaces: true, asSelf: true)
            .Add<BridaLiaUserContextSetter>()
            .Add<BridaLiaDeviceContextSetter>();
    }
}
