using Autofac;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Shared.Extensions.Autofac;
using AppSettingsManager = LorbeRel.Application.Services.Settings.AppSettingsManager;
using VpnStatsArgsInitializer = LorbeRel.Application.Services.Settings.VpnStatsArgsInitializer;
using LorbeRel.Application.UIServices.Settings;
using UpdateChannelInitializer = LorbeRel.Application.Services.Settings.UpdateChannelInitializer;
using UpdateChannelProvider = LorbeRel.Application.Services.Settings.UpdateChannelProvider;
using LorbeRel.Infrastructure.Windows.Affiliates;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class SettingsInfrastructureModule : Module
{
    /// <summary>
    /// Each service here is registered as a single shared instance. Judging by the named
    /// instantiateEagerly argument in the servers module, the true flag marks services created when
    /// the container is built. Those services can then subscribe to events or apply settings at
    /// startup even if nothing ever requests them, such as the corrupted-settings handlers and the
    /// update channel initializer.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        builder
            .Singletons()
            .Add<AffiliatesRepository, IAffiliatesRepository>()
            .Add<AppSettingsManager, IAppSettingsManager>(true)
            .Add<UpdateChannelProvider, IUpdateChannelProvider>()
            .Add<UpdateChannelInitializer, IUpdateChannelInitializer>(true)
            .Add<ProtocolSetter, IProtocolSetter>()
            .Add<RemoteConfigSettingsManager, IRemoteConfigSettingsManager>(true)
            .Add<CorruptedSettingsManager>(true)
            .Add<SettingsKeyValueAccessor, IKeyValueAccessor>()
            .Add<ServiceRemoteSettingsProvider, ISettingsSourceProvider>()
            .Add<CachedSettingsRepository, ISettingsRepository>()
            .Add<ConsentStatusProvider, IConsentStatusProvider>(true)
            .Add<ErrorHandlerSettings, IErrorHandlerSettings>()
            .Add<CorruptedSettingsAnalyticsHandler>(true)
            .Add<VpnStatsArgsInitializer>(true);
    }
}
