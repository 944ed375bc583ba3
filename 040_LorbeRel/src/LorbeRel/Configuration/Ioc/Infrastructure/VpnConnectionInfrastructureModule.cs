using Autofac;
using LorbeRel.Core.Interfaces.Vpn;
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
                .Add<VpnConnectionService, IVpnConnectionService>(null, true);

            // A new crash reporter is built on every resolve rather than shared.
            builder.Transients()
                .Add<VpnCrashReporter>(null, true);
        }
    }
}
