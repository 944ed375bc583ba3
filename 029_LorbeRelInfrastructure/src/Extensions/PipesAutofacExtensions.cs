/*
 * Gives Autofac a fluent way to register pipe servers. PipeServers wraps the container builder,
 * and each Add call registers one server type as a single shared instance under all its
 * interfaces, then returns the builder so calls can be chained.
 */
using Autofac;
using Melranex.Communication.Pipes;

namespace LorbeRel.Infrastructure.Extensions;

public static class PipesAutofacExtensions
{
    public static PipeServerBuilder PipeServers(this ContainerBuilder builder) => new(builder);

    public readonly struct PipeServerBuilder
    {
        private readonly ContainerBuilder _builder;

        public PipeServerBuilder(ContainerBuilder builder) => _builder = builder;

        public PipeServerBuilder Add<T>()
            where T : IServeAny
        {
            _builder.RegisterType<T>()
                .AsImplementedInterfaces()
                .SingleInstance();

            return this;
        }
    }
}
