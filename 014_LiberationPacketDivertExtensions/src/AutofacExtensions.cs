/*
 * Registers packet-diversion services on an Autofac container builder, together with a driver
 * installer. The delegate overload takes the default configuration, lets the caller change it,
 * then passes it on to the overload that registers everything.
 */
using Autofac;
using Liberation.PacketDivert.Models;
using Liberation.PacketDivert.Wrapper;
using Melranex.Utils.Drivers.Extensions.Autofac;
using System;

namespace Liberation.PacketDivert.Extensions.Autofac
{
    public static class AutofacExtensions
    {
        public static ContainerBuilder AddPacketDivert(this ContainerBuilder builder, Action<IPacketDivertManagerConfiguration> configure = null)
        {
            var configuration = (IPacketDivertManagerConfiguration)PacketDivertManagerConfiguration.Default;
            // With a null delegate the default configuration is registered unchanged.
            configure?.Invoke(configuration);

            return AddPacketDivert(builder, configuration);
        }

        public static ContainerBuilder AddPacketDivert(this ContainerBuilder builder, IPacketDivertManagerConfiguration configuration)
        {
            builder.AddDriverInstaller();

            builder.RegisterType<PacketDivertManager>().As<IPacketDivertManager>().SingleInstance();
            builder.RegisterType<NDivertControl>().As<INDivertControl>().SingleInstance();
            // Every resolution returns this same configuration object.
            builder.RegisterInstance(configuration).As<IPacketDivertManagerConfiguration>().SingleInstance();

            return builder;
        }
    }
}
