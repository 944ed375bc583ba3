/*
 * Registers Autofac modules by type through chained calls. Each Add has Autofac create TModule
 * with its parameterless constructor and adds it to the wrapped builder.
 */
using Autofac;
using Autofac.Core;

namespace LorbeRel.Shared.AutoFac
{
    public readonly struct ModuleBuilder
    {
        private readonly ContainerBuilder _builder;

        public ModuleBuilder(ContainerBuilder builder)
        {
            _builder = builder;
        }

        public ModuleBuilder Add<TModule>()
            where TModule : IModule, new()
        {
            _builder.RegisterModule<TModule>();

            return this;
        }
    }
}
