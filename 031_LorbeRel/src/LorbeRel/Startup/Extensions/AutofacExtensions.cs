/*
 * Gives FluentContainerBuilder an AddAsSelf<T> alias that calls Add<T> and returns the builder
 * that call gives back.
 */
using Autofac.Builder;
using LorbeRel.Shared.AutoFac;
using Autofac;

namespace LorbeRel.Startup.Extensions
{
    public static class AutofacExtensions
    {
        public static FluentContainerBuilder AddAsSelf<T>(this FluentContainerBuilder containerBuilder)
            where T : class
        {
            return containerBuilder.Add<T>();
        }
    }
}
