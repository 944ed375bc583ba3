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
using System.Collections.Generic;
using System.IO;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Sqlite;
using LorbeRel.Application.Configuration;
using LorbeRel.Application.UIServices.EducationalMessage;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using IJsonSerializer = BrareVan.LorbeRel.Infrastructure.Serialization.IJsonSerializer;
using JsonSerializer = BrareVan.LorbeRel.Infrastructure.Serialization.JsonSerializer;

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
            .Add<VpnStatsArgsInitializer>(true)
            .Add<JsonSerializer, IJsonSerializer>()
            .Add<ConnectionFlowMigrationStatus>()
            .Add<ConnectionPreferencesMigrationStatus>()
            .Add<ConnectionConfigFacade, IConnectionConfigFacade>()
            // Before startup it moves the legacy connection settings to the stores the facade writes.
            .Add<LorbeRel.Infrastructure.Settings.Migrations.ConnectionSettingsMigration, LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup>()
            .Add<AppKillSwitchMigrationStatus>()
            .Add<AppKillSwitchConfigFacade, IAppKillSwitchConfigFacade>()
            // The app's facts (version, channel, OS) the notification topics and reports name, as the
            // service registers its own; the channel is read when it is first resolved.
            .AddContext<IStaticAppSettings>(c => new StaticAppSettings(
                c.Resolve<IUpdateChannelProvider>().Get(), LorbeRel.Core.Enums.CurrentRunningApplication.WindowsApp));

        // the settings file check and backup CorruptedSettingsManager runs when the container is built.
        builder.Singletons()
            .Add<LorbeRel.Infrastructure.Windows.Settings.ConfigurationFileProvider, IConfigurationFileProvider>()
            .Add<LorbeRel.Infrastructure.Windows.Settings.SettingsBackupManager, ISettingsBackupManager>()
            // split tunneling as the silent service restart check reads it
            .Add<SplitTunnelingConfigFacade, ISplitTunnelingConfigFacade>();

        RegisterConfiguration(builder);
    }

    /// <summary>
    /// The current settings classes are read through Microsoft.Extensions options bound to the
    /// app's configuration (ConfigurationManagerFactory) and written through their stores (the
    /// AddConfigFor* extensions); ILogger&lt;T&gt; writes to the NLog outputs the app configured
    /// at launch. They are registered on a service collection joined into this container.
    /// </summary>
    private static void RegisterConfiguration(ContainerBuilder builder)
    {
        var services = new ServiceCollection();
        services.AddLogging(logging => logging.ClearProviders().SetMinimumLevel(LogLevel.Trace).AddNLog());
        services.AddSingleton<IConfiguration>(_ => ConfigurationManagerFactory.Create());
        // the HttpClient factory the internet reachability probe takes (as the service's HttpInfrastructureModule adds it)
        services.AddHttpClient();
        services.AddSingleton<BrareVan.Infrastructure.Settings.ISettings>(provider => new SqliteSettings(SettingsDatabases(), provider.GetRequiredService<IConfiguration>()));

        // Sections of the settings classes; feature and remote configs are read from the root,
        // where their files are layered.
        services.AddOptions<CustomDnsConfig>().BindConfiguration(CustomDnsConfig.SectionKey);
        services.AddOptions<LorbeRel.Core.Meshnet.MeshnetSettings>().BindConfiguration(LorbeRel.Core.Meshnet.MeshnetSettings.SectionName);
        services.AddOptions<LorbeRel.Core.Contracts.Models.Config.CertificatesConfig>().BindConfiguration(LorbeRel.Core.Contracts.Models.Config.CertificatesConfig.SectionName);
        services.AddOptions<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionServiceOptions>().BindConfiguration("ThreatProtectionService");
        services.AddOptions<LorbeRelFeatureConfig>().BindConfiguration("");
        services.AddOptions<RemoteConfigDto>().BindConfiguration("");
        services.AddOptions<ConnectionFeatureConfig>().BindConfiguration("");
        services.AddOptions<LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig>().BindConfiguration("");
        services.AddOptions<LorbeRel.Application.ViewModels.Login.LoginFeatureConfig>().BindConfiguration("");
        services.AddOptions<SharedFeatureConfig>().BindConfiguration("");
        services.AddOptions<MeshnetFeatureConfig>().BindConfiguration("");
        services.AddOptions<FendatoEventFeatureConfig>().BindConfiguration("");
        services.AddOptions<ExceptionsReportingFeatureConfig>().BindConfiguration("");
        services.AddOptions<BrareVan.LorbeRel.AbTesting.Models.AbTestsFeatureConfig>().BindConfiguration("");
        services.AddOptions<BrareVan.LorbeRel.Monitor.Models.MonitorFeatureConfig>().BindConfiguration("");

        services
            .AddConfigForAppKillSwitchConfig()
            .AddConfigForCloseAppDuringScanConfig()
            .AddConfigForConnectionDetailsConfig()
            .AddConfigForConnectionFlowConfig()
            .AddConfigForConnectionPreferencesConfig()
            .AddConfigForConnectionRatingConfig()
            .AddConfigForDedicatedIpUpsellConfig()
            .AddConfigForInternetKillSwitchConfig()
            .AddConfigForMeshnetUserConfig()
            .AddConfigForRecentServersConfig()
            .AddConfigForSplitTunnelingConfig()
            .AddConfigForSurveyStateConfig()
            .AddConfigForWifiSecConfig()
            .AddConfigForEducationalMessageConfig()
            .AddConfigForAppSettings();

        // The settings screens and the map write their options through the store their ConfigDto names.
        services.AddOptions<MapSettings>().BindConfiguration("Map");
        services.AddSingleton(typeof(BrareVan.Infrastructure.Settings.Options.IWriteableOptions<>), typeof(BrareVan.Infrastructure.Settings.Options.WriteableOptions<>));

        builder.Populate(services);
    }

    /// <summary>
    /// The database of each settings key, the ones ConfigurationManagerFactory reads: "local" (and
    /// Meshnet's "meshnet") the user's settings.db, "service" the service's, the connection keys the
    /// connection config file.
    /// </summary>
    private static IReadOnlyDictionary<string, string> SettingsDatabases()
    {
        var local = Path.Combine(ApplicationPaths.LocalAppData, "settings.db");
        var connection = ApplicationPaths.ServiceConfig.ConnectionConfigFile;
        return new Dictionary<string, string>
        {
            ["local"] = local,
            ["meshnet"] = local,
            ["service"] = ApplicationPaths.ServiceConfig.FilePath,
            [ConnectionFlowConfig.SectionKey] = connection,
            [ConnectionPreferencesConfig.SectionKey] = connection,
            [CustomDnsConfig.SectionKey] = connection,
        };
    }
}
