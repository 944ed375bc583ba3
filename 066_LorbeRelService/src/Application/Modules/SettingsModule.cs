/*
 * Registers the service's settings stack with Autofac as singletons. This covers storage,
 * serialization and saving beneath the settings manager, the kill-switch and local-network
 * settings managers, the analytics and A/B testing helpers, and the static app settings. Entries
 * marked autoActivate: false are created only on first resolve.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using FendaTo.Core;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Settings.Analytics;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.FeatureConfig;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Service.Analytics;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Settings;
using LorbeRel.Service.Settings.Storage;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.FeatureConfig.Configs;

namespace LorbeRel.Service.Application.Modules;

[SuppressMessage("ReSharper", "UnusedType.Global")]
[SuppressMessage("ReSharper", "UnusedType.Local", Justification = "Used by autofac")]
internal sealed class SettingsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<KillSwitchSettingsManager>(autoActivate: false)
            .Add<LocalNetworkBlockSettingsManager>(asImplementedInterfaces: true, asSelf: true)
            .Add<InternetKillSwitchSettingsManager, IInternetKillSwitchSettingsManager>()
            .Add<SettingsManager, ISettingsManager>(asSelf: true, autoActivate: false)
            .Add<ServiceRemoteConfigSettings, IServiceRemoteConfigSettings>(asImplementedInterfaces: true)
            .Add<ServiceSettingsStorage, ISettingsStorage>(autoActivate: false)
            .Add<JsonSerializer, IJsonSerializer>(autoActivate: false)
            .Add<SettingsKeyValueAccessor, IKeyValueAccessor>(autoActivate: false)
            .Add<SettingsSave, ISettingsSave>(autoActivate: false)
            .Add<AnalyticsServiceSettingsProvider, IAnalyticsServiceSettingsProvider>(autoActivate: false)
            .Add<UpdateChannelProvider, IUpdateChannelProvider>(autoActivate: false)
            .Add<AbTestsConfig, IAbTestsConfig>(autoActivate: false)
            .Add<AnalyticsTestingManager, IAnalyticsTestingManager>(autoActivate: false)
            .Add<TestingGroupCalculator, ITestingGroupCalculator>(autoActivate: false)
            .AddContext<IStaticAppSettings>(c =>
                {
                    // The update channel is read from storage once, when this singleton is first
                    // resolved, and the running application is fixed to the Windows service.
                    return new StaticAppSettings(
                        c.Resolve<ISettingsStorage>().Load().UpdateChannel,
                        CurrentRunningApplication.WindowsService);
                },
                autoActivate: false
            );
    }
}
