/*
 * Supplies a constructor parameter with a factory that chooses between two registered
 * implementations using a boolean feature flag. The parameter is matched by name and receives a
 * Func<Task<T>>. Each call reads the flag afresh, with false as the default, then resolves one of
 * the two types and casts it to T.
 */
using System;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig
{
    public static class AutofacExtensions
    {
        public static IRegistrationBuilder<TLimit, TReflectionActivatorData, TStyle>
            WithFeatureConfigResolvedType<TLimit, TReflectionActivatorData, TStyle, T>(
                this IRegistrationBuilder<TLimit, TReflectionActivatorData, TStyle> registration,
                Type conditionalTrueType,
                Type conditionalFalseType,
                string featureConfigKey,
                string parameterName)
            where TReflectionActivatorData : ReflectionActivatorData
        {
            return registration.WithParameter(new ResolvedParameter(
                (pi, ctx) => pi.Name == parameterName,
                (pi, ctx) =>
                {
                    // The context passed to this lambda is only valid during the current resolve,
                    // so a lasting IComponentContext is resolved for the factory to use later.
                    var componentContext = ctx.Resolve<IComponentContext>();
                    return new Func<System.Threading.Tasks.Task<T>>(async () =>
                    {
                        if (await componentContext.Resolve<ILorbeRelFeatureConfig>()
                            .GetFeatureConfigBoolValue(featureConfigKey, default(System.Threading.CancellationToken), false))
                        {
                            return (T)componentContext.Resolve(conditionalTrueType);
                        }

                        return (T)componentContext.Resolve(conditionalFalseType);
                    });
                }));
        }
    }
}
