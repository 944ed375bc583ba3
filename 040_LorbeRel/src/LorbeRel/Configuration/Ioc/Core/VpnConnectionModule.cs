/*
 * Autofac module that registers the VPN connection and its companion pieces (synchronizer,
 * reauthentication, analytics, timeout and state-check handlers) through the shared Singletons()
 * helper, each with the same (null, true) arguments.
 */
using Autofac;
using LorbeRel.Application.Core.Services.Notifications.Analytics;
using LorbeRel.Application.Core.Services.Vpn;
using LorbeRel.Shared.AutoFac;
using ConnectAnalyticsHandler = LorbeRel.Application.Services.Notifications.Analytics.Connection.ConnectAnalyticsHandler;

namespace LorbeRel.Configuration.Ioc.Core
{
    internal class VpnConnectionModule : Module
    {
        /// <summary>
        /// Autofac calls Load when this module is registered on a container builder.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<VpnConnection>(null, true)
                .Add<VpnConnectionSynchronizer>(null, true)
                .Add<VpnConnectionReauthenticationHandler>(null, true)
                .Add<ConnectAnalyticsHandler>(null, true)
                .Add<VpnConnectionAnalyticsHandler>(null, true)
                .Add<VpnConnectionTimeoutHandler>(null, true)
                // The periodic sync of the app's connection state with the service's, started after init.
                .Add<LorbeRel.Application.Core.Services.Servers.VpnStateCheckTask>(null, true);
        }
    }
}
