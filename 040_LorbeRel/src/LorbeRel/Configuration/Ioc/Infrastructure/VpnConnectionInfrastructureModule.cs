using System;
using Autofac;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Vpn;
using LorbeRel.Infrastructure.Windows.Vpn.WCFService;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Configuration.Ioc.Infrastructure
{
    internal class VpnConnectionInfrastructureModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Each of these is one shared instance for the container's lifetime, so any state they
            // hold is seen by every consumer.
            builder.Singletons()
                .Add<VpnConnectionSettingsProvider, IVpnConnectionSettingsProvider>()
                .Add<VpnConnectionCommunicationManager, IVpnConnectionCommunicationManager>()
                // VpnService/IVpnService dropped: VpnService is the abstract base of OpenVpnService/ValsaLiaService, and no IVpnService exists in any generation.
                .Add<VpnConnectionService, IVpnConnectionService>(null, true)
                // the service's VPN endpoint and the VPN technology's service VpnConnectionService picks
                // also one of the services the app's IPC server hosts (the service calls its state back on it)
                .Add<WcfVpnService, IWcfVpnService, Melranex.Communication.Ipc.Annotations.IGrpcServiceBuilder>()
                .Add<OpenVpnService>()
                .Add<ValsaLiaService>();

            builder.Register<Func<VpnTechnology, VpnService>>(c =>
            {
                var context = c.Resolve<IComponentContext>();
                return technology => technology == VpnTechnology.ValsaLia
                    ? context.Resolve<ValsaLiaService>()
                    : context.Resolve<OpenVpnService>();
            });

            // A new crash reporter is built on every resolve rather than shared.
            builder.Transients()
                .Add<VpnCrashReporter>(null, true);
        }
    }
}
