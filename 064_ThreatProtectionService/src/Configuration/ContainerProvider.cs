using System.Collections.Generic;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using AutoMapper;
using FendaTo.BridaLia.Extensions.Autofac;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.AutoFac;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Routing.Server;
using Melranex.Communication.Pipes.PubSub;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using NLog.Extensions.Logging;
using ThreatProtectionService.Api.Ipc;
using ThreatProtectionService.Core.Helpers;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Domain.Services;
using ThreatProtectionService.Domain.Services.FileProtection;
using ThreatProtectionService.Domain.Services.UrlProtection;
using ThreatProtectionService.Infrastructure.CrashReporting;
using ThreatProtectionService.Infrastructure.FileActivity;
using ThreatProtectionService.Infrastructure.Logging;
using ThreatProtectionService.Infrastructure.Settings;
using ThreatProtectionService.Platform;

namespace ThreatProtectionService.Configuration;

/// <summary>
/// Builds the service's container: the feature services, the IPC server on the service's pipe, and
/// what they take.
/// </summary>
public static class ContainerProvider
{
    /// <summary>The pipe the service's IPC server listens on, and the capability it announces there.</summary>
    public const string Channel = "dravirel-threatprotection-service";
    public const string Capability = "threatprotection";

    public static IContainer BuildContainer()
    {
        var services = new ServiceCollection();
        services.AddLogging(logging => logging.AddNLog());
        services.AddOptions();
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblyContaining<SetTokenMessageHandler>());
        // The file history's folder is the one the app's settings name.
        services.AddOptions<ThreatProtection.Contracts.ThreatProtectionSettings>()
            .Configure<IThreatProtectionSettings>((options, settings) => options.ThreatProtectionFolderPath = settings.Get().ThreatProtectionFolderPath);

        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.Register(_ => LogManager.GetLogger("ThreatProtectionService")).As<NLog.ILogger>();
        builder.Register(_ => new MapperConfiguration(cfg => cfg.AddMaps(typeof(SettingsIpc).Assembly, typeof(ThreatProtection.Wrapper.UrlMonitor.Libmangler).Assembly)).CreateMapper())
            .As<IMapper>().SingleInstance();
        builder.AddFendaToForBridaLia();

        // IPC: discovery, the services this process serves, and the router that serves them on Channel.
        builder.RegisterModule<IpcDiscoveryModule>();
        builder.RegisterGrpcServiceType<SettingsIpc>();
        builder.RegisterGrpcServiceType<UrlProtectionIpc>();
        // The pipe commands, queries and events (stand-in hub; its IPC face is served here too), and the pipe APIs on it.
        builder.RegisterType<InProcessPipeHub>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ThreatProtectionService.Api.Ipc.Settings>().SingleInstance().AutoActivate();
        builder.RegisterType<FileProtectionIpc>().SingleInstance().AutoActivate();
        builder.Register(c => new MelranexGrpcServerRouter(Channel, Capability, c.Resolve<IEnumerable<IGrpcServiceBuilder>>()))
            .SingleInstance();
        builder.RegisterType<IpcRouteLogger>().As<IIpcRouteLogger>().SingleInstance();

        // Feature services: each IThreatProtectionService is stopped by Service on exit.
        builder.RegisterType<UrlProtection>().As<IUrlProtection>().As<IThreatProtectionService>().SingleInstance();
        builder.RegisterType<FileProtection>().As<IFileProtection>().As<IThreatProtectionService>().SingleInstance();
        builder.RegisterType<FileProtectionFeature>().As<IFileProtectionFeature>().SingleInstance();
        builder.RegisterType<FileProtectionEventsStore>().As<IFileProtectionEventsStore>().SingleInstance();
        builder.RegisterType<FileActivityRepository>().As<IFileActivityRepository>().SingleInstance();
        builder.RegisterType<ThreatProtectionSettingsStore>().As<IThreatProtectionSettings>().As<IThreatProtectionSettingsStore>()
            .SingleInstance();

        builder.RegisterType<CrashReporting>().As<ICrashReporting>().SingleInstance();
        builder.RegisterType<AdditionalReportingInfoGatherer>().As<IAdditionalReportingInfoGatherer>();
        builder.RegisterType<HealthStatisticsProvider>().As<IHealthStatisticsProvider>();

        // The native web filter library's binding (072) under its adapter, and stand-ins (stubs/ThreatProtectionService.Platform)
        // for the native file scanner and the Windows Firefox session check.
        builder.RegisterType<ThreatProtection.Wrapper.UrlMonitor.Libmangler>().AsSelf().SingleInstance();
        builder.RegisterType<NativeUrlFilterAdapter>().As<IUrlProtectionAdapter>().SingleInstance();
        builder.RegisterType<ThreatProtectionService.PrineVan.FileProtection.FileScanner>().AsSelf().SingleInstance();
        builder.RegisterType<FirefoxCloseDetector>().As<IFirefoxCloseDetector>();

        builder.RegisterType<Service>().SingleInstance();
        return builder.Build();
    }
}
