/*
 * Extension methods that start fluent registration chains on an Autofac ContainerBuilder: a
 * FluentContainerBuilder that defaults to singleton or transient lifetime, or a ModuleBuilder. The
 * Action overloads run the caller's registrations against a new chain and return the same
 * ContainerBuilder, so outer calls can keep chaining. WithAutowiring turns on property injection
 * for any registration.
 */
using Autofac;
using Autofac.Builder;

namespace LorbeRel.Shared.Extensions.Autofac;

public static class AutoFacExtension
{
    public static FluentContainerBuilder Singletons(this ContainerBuilder builder)
    {
        // The chain is a value that writes straight into builder, so each Add on it registers at
        // once.
        return new FluentContainerBuilder(builder, true);
    }

    public static FluentContainerBuilder Transients(this ContainerBuilder builder)
    {
        return new FluentContainerBuilder(builder, false);
    }

    /// <summary>
    /// Runs the registrations of the given chain on a singleton builder.
    /// </summary>
    public static ContainerBuilder Singletons(this ContainerBuilder builder, Action<FluentContainerBuilder> registrations)
    {
        // The chain made here is dropped after the callback, but its registrations stay in
        // builder.
        registrations(new FluentContainerBuilder(builder, true));
        return builder;
    }

    public static ContainerBuilder Transients(this ContainerBuilder builder, Action<FluentContainerBuilder> registrations)
    {
        registrations(new FluentContainerBuilder(builder, false));
        return builder;
    }

    public static ModuleBuilder Modules(this ContainerBuilder builder)
    {
        return new ModuleBuilder(builder);
    }

    public static ContainerBuilder Modules(this ContainerBuilder builder, Action<ModuleBuilder> modules)
    {
        modules(new ModuleBuilder(builder));
        return builder;
    }

    /// <summary>
    /// The component's settable properties are filled from the container as well as its
    /// constructor.
    /// </summary>
    public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> WithAutowiring<TLimit, TActivatorData, TStyle>(
        this IRegistrationBuilder<TLimit, TActivatorData, TStyle> registration)
        => registration.PropertiesAutowired();
}
