/*
 * Registers Logger with Autofac as the Abstractions.ILog implementation.
 */
using Autofac;

namespace Melranex.Logging.Extensions.Autofac
{
    public static class AutofacExtensions
    {
        public static void AddLogging(this ContainerBuilder containerBuilder)
        {
            // Autofac's default lifetime gives every ILog resolution a new Logger.
            containerBuilder.RegisterType<Logger>().As<Abstractions.ILog>();
        }
    }
}
