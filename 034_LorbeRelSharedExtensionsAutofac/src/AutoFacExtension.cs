using Autofac;
using Autofac.Builder;

namespace LorbeRel.Shared.Extensions.Autofac;

/// <summary>
/// Entry points that each start a fluent chain over the same ContainerBuilder.
/// </summary>
public static class AutoFacExtension
{
    public static FluentContainerBuilder Singletons(this ContainerBuilder builder)
    {
        // Every registration made through this chain gets SingleInstance.
        return new FluentContainerBuilder(builder, true);
    }

    public static FluentContainerBuilder Transients(this ContainerBuilder builder)
    {
        // No lifetime is forced, so Autofac's default of a new instance per resolve applies unless
        // setup sets one.
        return new FluentContainerBuilder(builder, false);
    }

    public static ModuleBuilder Modules(this ContainerBuilder builder)
    {
        return new ModuleBuilder(builder);
    }
}
