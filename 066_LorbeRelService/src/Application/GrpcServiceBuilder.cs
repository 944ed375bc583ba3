/*
 * Chains gRPC service registrations onto one Autofac ContainerBuilder, with each Add<T> calling
 * RegisterGrpcServiceType<T>.
 */
using Autofac;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.AutoFac;

namespace LorbeRel.Service.Application;

internal readonly struct GrpcServiceBuilder
{
    private readonly ContainerBuilder _builder;

    public GrpcServiceBuilder(ContainerBuilder builder) => _builder = builder;

    public GrpcServiceBuilder Add<T>()
        where T : class, IGrpcServiceBuilder
    {
        _builder.RegisterGrpcServiceType<T>();
        // The returned copy of this struct holds the same builder reference, so chained Adds all
        // register into one container.
        return this;
    }
}
