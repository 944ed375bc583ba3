using Autofac;
using FendaTo.BridaLia.Interfaces;

namespace FendaTo.BridaLia.Extensions.Autofac
{
    /// <summary>
    /// Contains extension methods for registering FendaTo components into the Autofac ContainerBuilder
    /// </summary>
    public static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Registers the FendaTo module on the builder and returns the same builder, so calls can
        /// be chained. Call it before Build, since registrations added afterwards never reach the
        /// built container.
        /// </summary>
        public static ContainerBuilder AddFendaToForBridaLia(this ContainerBuilder builder)
        {
            builder.RegisterModule<FendatoModule>();
            return builder;
        }
    }

    /// <summary>
    /// Autofac module for FendaTo BridaLia implementations
    /// </summary>
    internal class FendatoModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Each type uses Autofac's default per-dependency lifetime, so every resolve creates a
            // new instance.
            builder.RegisterType<BridaLiaLoggingInit>().As<IBridaLiaLoggingInit>();
            builder.RegisterType<BridaLiaUiEvents>().As<IBridaLiaUiEvents>();
            // The global alias is needed because the namespace BridaLia would otherwise resolve
            // relative to FendaTo.BridaLia.
            builder.RegisterType<BridaLiaContext>().As<global::BridaLia.Package.Interfaces.IBridaLiaContext>();
            builder.RegisterType<BridaLiaUserContextSetter>().As<IBridaLiaUserContextSetter>();
            builder.RegisterType<BridaLiaDeviceContextSetter>().As<IBridaLiaDeviceContextSetter>();
            builder.RegisterType<ServiceQualityEvents>().As<IBridaLiaServiceQualityEvents>();
            builder.RegisterType<BridaLiaDeveloperEvents>().As<IBridaLiaDeveloperEvents>();
        }
    }
}
