using Autofac;
using Liberation.Vpn.VPN;
using LorbeRel.Service.Vpn;
using LorbeRel.Service.Vpn.Configs;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.Connection.Configuration;

/// <summary>
/// Registers the service's tunnel: the connection manager that holds a VPN manager per technology
/// (also as itself, for the VPN IPC service), and how those managers and their configs are made.
/// </summary>
internal class ConnectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<VpnConnectionManager>(asImplementedInterfaces: true, asSelf: true)
            .Add<VpnManagerCreator, IVpnManagerCreator>()
            .Add<VpnManagerProvider, IVpnManagerProvider>()
            .Add<VpnConfigProvider, IVpnConfigProvider>();
    }
}
