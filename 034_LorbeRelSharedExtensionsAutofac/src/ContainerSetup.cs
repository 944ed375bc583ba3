/*
 * Applies the flag sets collected by FluentContainerBuilder to Autofac registration builders.
 * BuilderAndInterfaces and BuilderAndInterfacesSimple take the same steps for reflection
 * registrations and for delegate or instance registrations. Each runs the caller's setup callback
 * first, then adds implemented interfaces, self-exposure, auto-activation and single-instance
 * lifetime where the flags ask for them. Options runs after them and handles ownership and a
 * forwarding registration for the component's interfaces.
 */
using Autofac.Builder;

namespace LorbeRel.Shared.Extensions.Autofac;

internal static class ContainerSetup
{
    internal static void BuilderAndInterfaces<TImpl>(IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle> registrationBuilder, bool asImplementedInterfaces, bool asSelf, bool autoActivated,
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>? setup, bool isSingleton)
    {
        // Setup runs before the flags, so a lifetime that setup sets is replaced by SingleInstance
        // when isSingleton is true.
        setup?.Invoke(registrationBuilder);
        if (asImplementedInterfaces)
        {
            registrationBuilder.AsImplementedInterfaces();
        }

        if (asSelf)
        {
            registrationBuilder.AsSelf();
        }

        if (autoActivated)
        {
            registrationBuilder.AutoActivate();
        }

        // When this is false no lifetime is set here, so Autofac's default of a new instance per
        // dependency applies unless setup chose another.
        if (isSingleton)
        {
            registrationBuilder.SingleInstance();
        }
    }
    public static void BuilderAndInterfacesSimple<TInterface>(IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle> registrationBuilder, bool asImplementedInterfaces, bool asSelf, bool autoActivated,
    Action<IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle>>? setup, bool isSingleton)
    {
        setup?.Invoke(registrationBuilder);
        if (asImplementedInterfaces)
        {
            registrationBuilder.AsImplementedInterfaces();
        }

        if (asSelf)
        {
            registrationBuilder.AsSelf();
        }

        if (autoActivated)
        {
            registrationBuilder.AutoActivate();
        }

        if (isSingleton)
        {
            registrationBuilder.SingleInstance();
        }
    }

    /// <summary>
    /// registerAfterConcreteResolves: the interfaces are registered as a delegate resolving the
    /// concrete registration, so each interface hands out the concrete type's instance.
    /// </summary>
    internal static void Options<TImpl>(ContainerBuilder builder, IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle> registrationBuilder, bool registerAfterConcreteResolves, bool externallyOwned)
        where TImpl : notnull
    {
        if (externallyOwned)
        {
            registrationBuilder.ExternallyOwned();
        }

        if (registerAfterConcreteResolves)
        {
            // The concrete type must be resolvable as itself, or the forwarding delegate's
            // c.Resolve<TImpl>() would fail.
            registrationBuilder.AsSelf();
            // Disposable interfaces are left out, so a type implementing IFoo and IDisposable
            // forwards only IFoo.
            var interfaces = typeof(TImpl).GetInterfaces().Where(i => i != typeof(IDisposable) && i != typeof(IAsyncDisposable)).ToArray();
            if (interfaces.Length > 0)
            {
                // The forwarder is registered after the main one, so it becomes the default for
                // any interface both expose. Each resolve returns whatever the concrete
                // registration's lifetime hands out, and ExternallyOwned keeps the container from
                // tracking that same instance for disposal a second time.
                builder.Register(c => c.Resolve<TImpl>()).As(interfaces).ExternallyOwned();
            }
        }
    }
}
