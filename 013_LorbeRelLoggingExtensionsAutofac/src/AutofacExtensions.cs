/*
 * Registers Logger with an Autofac container builder so that resolving ILog yields a Logger.
 */
using Autofac;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Logging.Extensions.Autofac
{
    public static class AutofacExtensions
    {
        public static void AddLogging(this ContainerBuilder containerBuilder)
        {
            // With no lifetime given, Autofac's default creates a new Logger for each resolution
            // of ILog.
            containerBuilder.RegisterType<Logger>().As<ILog>();
        }
    }
}
