/*
 * Extension entry point that wraps a ContainerBuilder in a GrpcServiceBuilder for chained
 * registration.
 */
using Autofac;

namespace LorbeRel.Service.Application;

public static class GrpcServiceExtensions
{
    internal static GrpcServiceBuilder GrpcServices(this ContainerBuilder builder) =>
        new(builder);
}
