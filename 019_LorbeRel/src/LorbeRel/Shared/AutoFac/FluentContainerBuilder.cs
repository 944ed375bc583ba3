/*
 * Registers components into an Autofac ContainerBuilder through chained calls, and each
 * registration gets the lifetime chosen when the wrapper was created. Every Add method registers
 * the type, instance or factory with its explicit services. It then hands the registration to
 * ContainerSetup for the optional flags and the setup callback, and returns this so calls can be
 * chained. The struct holds only a reference to the builder, so the copies returned by each call
 * all write to the same ContainerBuilder.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using System;

namespace LorbeRel.Shared.AutoFac
{
    public readonly struct FluentContainerBuilder
    {
        private readonly ContainerBuilder _builder;
        /// <summary>
        /// Applied to every registration made through this wrapper: true makes each one
        /// single-instance, and false leaves Autofac's per-dependency default.
        /// </summary>
        private readonly bool _isSingleton;

        public FluentContainerBuilder(ContainerBuilder builder, bool isSingleton)
        {
            _builder = builder;
            _isSingleton = isSingleton;
        }

        public FluentContainerBuilder Add<TImpl, TInterface>(
            Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>? setup = null,
            bool asImplementedInterfaces = false,
            bool asSelf = false,
            bool autoActivate = false) where TImpl : TInterface
        {
            // TImpl is exposed only as TInterface unless asSelf or asImplementedInterfaces add
            // more services.
            var builder = _builder.RegisterType<TImpl>()
                .As<TInterface>();

            ContainerSetup.BuilderAndInterfaces(
                builder,
                asImplementedInterfaces,
                asSelf,
                autoActivate,
                setup,
                _isSingleton);

            return this;
        }

        public FluentContainerBuilder Add<TImpl, TInterface, TInterface2>(
            Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>? setup = null,
            bool asImplementedInterfaces = false,
            bool asSelf = false,
            bool autoActivate = false)
            where TImpl : TInterface, TInterface2
        {
            var builder = _builder.RegisterType<TImpl>()
                .As<TInterface>()
                .As<TInterface2>();

            ContainerSetup.BuilderAndInterfaces(
                builder,
                asImplementedInterfaces,
                asSelf,
                autoActivate,
                setup,
                _isSingleton);

            return this;
        }

        public FluentContainerBuilder Add<TImpl>(
            Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>? setup = null,
            bool asImplementedInterfaces = false,
            bool asSelf = false,
            bool autoActivate = false)
            where TImpl : class
        {
            // Without an As call, Autofac exposes TImpl as itself only while no other service is
            // added. asImplementedInterfaces alone replaces that default, so pass asSelf too to
            // keep resolving the concrete type.
            var builder = _builder.RegisterType<TImpl>();

            ContainerSetup.BuilderAndInterfaces(
                builder,
                asImplementedInterfaces,
                asSelf,
                autoActivate,
                setup,
                _isSingleton);

            return this;
        }

        public FluentContainerBuilder AddInstance<TImpl>(
            TImpl instance,
            Action<IRegistrationBuilder<TImpl, SimpleActivatorData, SingleRegistrationStyle>>? setup = null,
            bool asImplementedInterfaces = false,
            bool asSelf = false,
            bool autoActivate = false)
            where TImpl : class
        {
            // RegisterInstance keeps the given object, so every resolve returns that same instance
            // even when the singleton flag is false.
            var builder = _builder.RegisterInstance(instance)
                .As<TImpl>();

            ContainerSetup.BuilderAndInterfacesSimple(
                builder,
                asImplementedInterfaces,
                asSelf,
                autoActivate,
                setup,
                _isSingleton);

            return this;
        }

        /// <summary>
        /// Parameter order differs from the other Add methods because setup comes last, so
        /// positional calls must follow this order.
        /// </summary>
        public FluentContainerBuilder AddContext<TInterface>(
            Func<IComponentContext, TInterface> func,
            bool asImplementedInterfaces = false,
            bool asSelf = false,
            bool autoActivate = false,
            Action<IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle>>? setup = null)
            where TInterface : class
        {
            // The factory runs on each resolve in transient mode and once per container when the
            // singleton flag is set.
            var builder = _builder.Register(func)
            .As<TInterface>();

            ContainerSetup.BuilderAndInterfacesSimple(
                builder,
                asImplementedInterfaces,
                asSelf,
                autoActivate,
                setup,
                _isSingleton);

            return this;
        }
    }
}
