/*
 * Registers AppLogGetterGrpc through the builder's PipeServers helper, which is the only
 * registration this module makes.
 */
using Autofac;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Infrastructure.Windows.ServiceChannelStatus;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class GrpcInfrastructureModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.PipeServers()
            .Add<AppLogGetterGrpc>();
    }
}
