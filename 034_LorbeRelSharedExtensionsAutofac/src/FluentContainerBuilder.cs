/*
 * A value-type chain that turns generic Add calls into Autofac registrations on a shared
 * ContainerBuilder. Each registration defaults to the lifetime chosen when the chain was created.
 * Each reflection Add registers the type at once and folds its synonym flags into one set for
 * ContainerSetup.BuilderAndInterfaces. It then applies ContainerSetup.Options and returns this, so
 * calls can chain. AddInstance and AddContext go through BuilderAndInterfacesSimple instead, with
 * no per-call lifetime override and no options step.
 */
using Autofac;
using Autofac.Builder;

namespace LorbeRel.Shared.Extensions.Autofac;

/// <summary>
/// Holds only a reference to the ContainerBuilder, so the copies returned by each call write to the
/// same builder.
/// The newer named options: registerType = asSelf, registerInterface = asImplementedInterfaces,
/// eagerStart/instantiateEagerly = autoActivate (lazy: true keeps it unbuilt until first resolve),
/// singleInstance overrides the chain's lifetime, withIoCProxy also exposes the type as itself.
/// </summary>
public readonly struct FluentContainerBuilder
{
    private readonly ContainerBuilder _builder;
    /// <summary>
    /// Default lifetime for each Add. Only the reflection Add overloads can override it through
    /// singleInstance.
    /// </summary>
    private readonly bool _isSingleton;
    public FluentContainerBuilder(ContainerBuilder builder, bool isSingleton)
    {
        _builder = builder;
        _isSingleton = isSingleton;
    }

    public FluentContainerBuilder Add<TImpl, TInterface>(
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData,
            SingleRegistrationStyle>>? setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        bool registerType = false,
        bool registerInterface = false,
        bool eagerStart = false,
        bool? singleInstance = null,
        bool lazy = false,
        bool withIoCProxy = false,
        bool registerAfterConcreteResolves = false,
        bool externallyOwned = false)
        where TImpl : TInterface
    {
        // With As given, TImpl itself is not a service unless asSelf, registerType, withIoCProxy
        // or registerAfterConcreteResolves adds it.
        var registration = _builder.RegisterType<TImpl>().As<TInterface>();
        // For example, autoActivate true with lazy true gives (true || false) && !true = false, so
        // lazy beats both eager flags. With singleInstance false on a singleton chain the
        // registration is transient, and with null it follows _isSingleton.
        ContainerSetup.BuilderAndInterfaces(registration, asImplementedInterfaces || registerInterface, asSelf || registerType || withIoCProxy, (autoActivate || eagerStart) && !lazy, setup, singleInstance ?? _isSingleton);
        // Must come after the step above, since it adds AsSelf and, when asked, a forwarding
        // registration that relies on the concrete registration's final lifetime.
        ContainerSetup.Options(_builder, registration, registerAfterConcreteResolves, externallyOwned);
        return this;
    }
    
    public FluentContainerBuilder Add<TImpl, TInterface, TInterface2>(
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData,
            SingleRegistrationStyle>>? setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        bool registerType = false,
        bool registerInterface = false,
        bool eagerStart = false,
        bool? singleInstance = null,
        bool lazy = false,
        bool withIoCProxy = false,
        bool registerAfterConcreteResolves = false,
        bool externallyOwned = false)
        where TImpl : TInterface, TInterface2
    {
        // The same as the one-interface form, but the component is exposed as two services.
        var registration = _builder.RegisterType<TImpl>().As<TInterface>().As<TInterface2>();
        ContainerSetup.BuilderAndInterfaces(registration, asImplementedInterfaces || registerInterface, asSelf || registerType || withIoCProxy, (autoActivate || eagerStart) && !lazy, setup, singleInstance ?? _isSingleton);
        ContainerSetup.Options(_builder, registration, registerAfterConcreteResolves, externallyOwned);
        return this;
    }
    
    public FluentContainerBuilder Add<TImpl>(
        Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData,
            SingleRegistrationStyle>>? setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        bool registerType = false,
        bool registerInterface = false,
        bool eagerStart = false,
        bool? singleInstance = null,
        bool lazy = false,
        bool withIoCProxy = false,
        bool registerAfterConcreteResolves = false,
        bool externallyOwned = false)
        where TImpl : class
    {
        // With no As call, Autofac exposes the concrete type itself as the service, so TImpl
        // resolves even without asSelf.
        var registration = _builder.RegisterType<TImpl>();
        ContainerSetup.BuilderAndInterfaces(registration, asImplementedInterfaces || registerInterface, asSelf || registerType || withIoCProxy, (autoActivate || eagerStart) && !lazy, setup, singleInstance ?? _isSingleton);
        ContainerSetup.Options(_builder, registration, registerAfterConcreteResolves, externallyOwned);
        return this;
    }
    
    /// <summary>
    /// The short form with one positional flag: the component is also exposed through every
    /// interface it implements (the flag that follows setup in the long form).
    /// </summary>
    public FluentContainerBuilder Add<TImpl, TInterface>(bool asImplementedInterfaces)
        where TImpl : TInterface
        => Add<TImpl, TInterface>(null, asImplementedInterfaces);

    /// <summary>
    /// The short form for a type registered under its own type.
    /// </summary>
    public FluentContainerBuilder Add<TImpl>(bool asImplementedInterfaces)
        where TImpl : class
        => Add<TImpl>(null, asImplementedInterfaces);

    public FluentContainerBuilder AddInstance<TImpl>(
        TImpl instance,
        Action<IRegistrationBuilder<TImpl, SimpleActivatorData, SingleRegistrationStyle>>? setup = null,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false)
    where TImpl : class
    {
        // RegisterInstance always hands out the given object, even on a transient chain. By
        // default the container disposes the object with itself unless setup calls
        // ExternallyOwned.
        ContainerSetup.BuilderAndInterfacesSimple(_builder.RegisterInstance(instance).As<TImpl>(), asImplementedInterfaces, asSelf, autoActivate, setup, _isSingleton);
        return this;
    }

    public FluentContainerBuilder AddContext<TInterface>(
        Func<IComponentContext, TInterface> func,
        bool asImplementedInterfaces = false,
        bool asSelf = false,
        bool autoActivate = false,
        Action<IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle>>? setup = null,
        bool instantiateEagerly = false)
    where TInterface : class
    {
        // The delegate runs on each resolve in a transient chain and once in a singleton chain.
        // instantiateEagerly is a synonym for autoActivate, and this method has no lazy override.
        ContainerSetup.BuilderAndInterfacesSimple(_builder.Register(func).As<TInterface>(), asImplementedInterfaces, asSelf, autoActivate || instantiateEagerly, setup, _isSingleton);
        return this;
    }
}
