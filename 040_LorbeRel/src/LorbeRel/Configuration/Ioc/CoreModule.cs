using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using LorbeRel.Application.Services.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Application.Services.Notifications.Analytics;
using LorbeRel.Application.Services.RecentsServers;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.FileInteraction;
using LorbeRel.Configuration.Ioc.Core;
using LorbeRel.Configuration.Ioc.Services;
using LorbeRel.Shared.Extensions.Autofac;
using AppDeprecationService = LorbeRel.Application.Core.Services.Deprecation.AppDeprecationService;

namespace LorbeRel.Configuration.Ioc;

public class CoreModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Child modules load as part of this module, so their registrations are added whenever
        // CoreModule is registered.
        builder.Modules(c => c
            .Add<DnsModule>()
            .Add<ServersModule>()
            .Add<AutoConnectModule>()
            .Add<ThemeModule>()
            .Add<SettingsModule>()
            .Add<NotificationsModule>()
            .Add<MessagingBusModule>()
            .Add<LeapOnboardingModule>()
            .Add<PeriodicTasksModule>()
        );

        // No lifetime is set, so Autofac's default of a new instance per dependency applies to
        // each AnalyticsEventHandler<T>, unlike the singleton handlers elsewhere.
        builder.RegisterGeneric(typeof(AnalyticsEventHandler<>)).As(typeof(BrareVan.Communication.InProcess.IEventHandler<>));

        // CyberSecManager passes lazy: false explicitly, while the others use the helper's
        // default.
        builder.Singletons(c => c
                .Add<CyberSecManager, ICyberSecManager>(lazy: false)
                .Add<RecentsManager, IRecentsManager>()
                .Add<LocationNamesResource>(c => c.WithAutowiring())
                .Add<LocationNameTranslator, ILocationNameTranslator>()
                .Add<ServerDisplayNameFormatter, IServerDisplayNameFormatter>()
                .Add<LocationNameSearch, ILocationNameSearch>()
                .Add<FileIO, IFileIO>()
                .Add<DirectoryPathProvider, IDirectoryPathProvider>()
                .Add<AppDeprecationService, IAppDeprecationService>()
            );

        // A new provider per resolve; it is transient even though the system clock above is
        // shared.
        builder.Transients(c => c
            .Add<RealDateTimeProvider, IDateTimeProvider>()
        );
    }
}
