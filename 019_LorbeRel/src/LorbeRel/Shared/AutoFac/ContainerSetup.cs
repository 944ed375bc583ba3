/*
 * Applies a shared set of registration options to an Autofac registration builder, once for
 * reflection-activated types and once for instance or delegate registrations. Both methods run the
 * caller's setup callback first. They then add implemented-interface and self services,
 * auto-activation and single-instance lifetime as the flags request.
 */
using Autofac;
using Autofac.Builder;
using System;

namespace LorbeRel.Shared.AutoFac
{
    internal static class ContainerSetup
    {
        internal static void BuilderAndInterfaces<TImpl>(
            IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle> registrationBuilder,
            bool asImplementedInterfaces,
            bool asSelf,
            bool autoActivated,
            Action<IRegistrationBuilder<TImpl, ConcreteReflectionActivatorData, SingleRegistrationStyle>>? setup,
            bool isSingleton)
        {
            // The callback runs before the flags, so it sees the registration before these
            // services and lifetime are added. A null callback is skipped.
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

            // When isSingleton is false, no lifetime call is made here, so Autofac's default
            // per-dependency lifetime stays unless setup chose another.
            if (isSingleton)
            {
                registrationBuilder.SingleInstance();
            }
        }

        /// <summary>
        /// Same steps as BuilderAndInterfaces, for registrations built from an instance or a
        /// delegate.
        /// </summary>
        public static void BuilderAndInterfacesSimple<TInterface>(
            IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle> registrationBuilder,
            bool asImplementedInterfaces,
            bool asSelf,
            bool autoActivated,
            Action<IRegistrationBuilder<TInterface, SimpleActivatorData, SingleRegistrationStyle>>? setup,
            bool isSingleton)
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
    }
}
