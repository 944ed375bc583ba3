using System;
using Autofac;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.Telio.Meshnet;
using Microsoft.Extensions.Logging;
using Liberation.Network.Firewall;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Shared.Extensions.Autofac;
using Liberation.Vpn.Telio.Meshnet.Interfaces;
using Liberation.Vpn.Telio.Providers;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Registers mesh-network (Telio) management, routing and firewall components, all as single
/// instances.
/// </summary>
internal class LiberationConfigModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // TelioBase is built by hand so its four dependencies are resolved from the component
        // context, including the concrete TelioConfigProvider.
        // in the form 052's TelioBase takes them (no switch for adapter status by LUID exists, so off)
        builder.Singletons()
            .AddContext<ITelioBase>(c =>
            {
                var context = c.Resolve<IComponentContext>();
                return new TelioBase(
                    context.Resolve<ITelioMessageQueue>(),
                    context.Resolve<ITelioAnalytics>(),
                    () => false,
                    () => context.Resolve<ILorbeRelServiceFeatureConfig>().UseTelioFallbackFromAssembly().GetAwaiter().GetResult(),
                    () => context.Resolve<TelioConfigProvider>().TelioJsonConfig());
            })
            .Add<TelioMessageQueue, ITelioMessageQueue>()
            .Add<MeshnetManager, IMeshnetManager>()
            .Add<MeshnetConnector, IMeshnetConnector>()
            .Add<TelioConnector, ITelioConnector>()
            .Add<HandleTelioErrors, IHandleTelioErrors>()
            .Add<TelioAnalytics, ITelioAnalytics>()
            .Add<RouteManager, IRouteManager>()
            .Add<HandleNetworkManagementErrors, IHandleNetworkManagementErrors>()
            // stand-in for the run here: the Windows Filtering Platform backend only where Windows is
            .AddContext<IFirewallManagement>(_ => new FirewallManagement(useWfpFirewall: OperatingSystem.IsWindows()))
            .Add<TelioConfigProvider>();
    }
}
