/*
 * Extends an Autofac container builder so that resolving IDriverInstaller yields a
 * DriverInstaller.
 */
using Autofac;

namespace Melranex.Utils.Drivers.Extensions.Autofac {
    public static class AutofacExtensions {
        public static void AddDriverInstaller(this ContainerBuilder builder) {
            builder.RegisterType<DriverInstaller>().As<IDriverInstaller>();
        }
    }
}
