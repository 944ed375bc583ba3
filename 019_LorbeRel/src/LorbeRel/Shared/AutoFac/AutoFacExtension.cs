/*
 * Entry points for fluent Autofac registration: Singletons and Transients wrap the builder with a
 * lifetime flag, and Modules wraps it for module registration.
 */
using Autofac;
using Autofac.Builder;

namespace LorbeRel.Shared.AutoFac
{
    public static class AutoFacExtension
    {
        public static FluentContainerBuilder Singletons(this ContainerBuilder builder) => new(builder, true);

        public static FluentContainerBuilder Transients(this ContainerBuilder builder) => new(builder, false);

        public static ModuleBuilder Modules(this ContainerBuilder builder) => new(builder);
    }
}
