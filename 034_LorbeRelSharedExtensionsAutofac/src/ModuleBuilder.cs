/*
 * Chains Autofac module registrations onto a shared ContainerBuilder. Each Add builds the module
 * through its parameterless constructor, registers it and returns this.
 */
using Autofac;
using Autofac.Core;

namespace LorbeRel.Shared.Extensions.Autofac;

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
