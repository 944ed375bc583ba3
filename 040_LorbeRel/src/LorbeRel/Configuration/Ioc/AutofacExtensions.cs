/*
 * Adds an Autofac registration helper that fills one constructor parameter, matched by name, with
 * a named service resolved from the container each time the component is activated.
 */
using System;
using Autofac;
using Autofac.Builder;
using Autofac.Core;

namespace LorbeRel.Configuration.Ioc
{
    public static class AutofacExtensions
    {
        /// <summary>
        /// The name match is exact and case-sensitive, and the same builder is returned so the
        /// chain can continue; if the named service is not registered, resolving the component
        /// fails.
        /// </summary>
        public static IRegistrationBuilder<TLimit, TReflectionActivatorData, TStyle>
            WithResolvedParameter<TLimit, TReflectionActivatorData, TStyle>(
                this IRegistrationBuilder<TLimit, TReflectionActivatorData, TStyle> registration,
                string parameterName,
                Type namedServiceType,
                string namedService)
            where TReflectionActivatorData : ReflectionActivatorData =>
            registration.WithParameter(new ResolvedParameter(
                (pi, ctx) => pi.Name == parameterName,
                (pi, ctx) => ctx.ResolveNamed(namedService, namedServiceType)
            ));
    }
}
