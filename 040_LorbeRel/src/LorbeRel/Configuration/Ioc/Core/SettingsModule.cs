/*
 * Registers the settings managers with Autofac: kill switch settings and its analytics context
 * service, DNS, local network block, incoming connections, connection and Meshnet settings. It
 * also registers the preferred location resetter and PreferredLocationPersistedSettings.
 */
using Autofac;
using LorbeRel.Application.Services.PreferredLocation;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Application.UIServices.KillSwitch;

namespace LorbeRel.Configuration.Ioc.Core;

internal class SettingsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Each settings interface here has a single implementation, so the order of these Add
        // calls has no effect on what a resolve returns.
        builder.Singletons()
            .Add<KillSwitchSettingsManager, IKillSwitchSettingsManager>(null, true)
            .Add<KillSwitchAnalyticsContextService>(null, true)
            .Add<DnsSettingsManager, IDnsSettingsManager>(null, true)
            .Add<LocalNetworkBlockSettingsManager, ILocalNetworkBlockSettingsManager>()
            .Add<AllowIncomingConnectionsSettingsManager, IAllowIncomingConnectionsSettingsManager>()
            .Add<PreferredLocationResetter>(null, true)
            .Add<ConnectionSettingsManager, IConnectionSettingsManager>(null, true)
            .Add<MeshnetSettingsManager, IMeshnetSettingsManager>()
            .Add<PreferredLocationPersistedSettings>(null, true);
    }
}
