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
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;
using ThreatProtectionService.Domain.Services;
using ThreatProtectionService.Domain.Services.UrlProtection;
using ThreatProtectionService.Infrastructure.CrashReporting;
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

        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.Register(_ => LogManager.GetLogger("ThreatProtectionService")).As<NLog.ILogger>();
        builder.Register(_ => new MapperConfiguration(cfg => cfg.AddMaps(typeof(SettingsIpc).Assembly)).CreateMapper())
            .As<IMapper>().SingleInstance();
        builder.AddFendaToForBridaLia();

        // IPC: discovery, the services this process serves, and the router that serves them on Channel.
        builder.RegisterModule<IpcDiscoveryModule>();
        builder.RegisterGrpcServiceType<SettingsIpc>();
        builder.RegisterGrpcServiceType<UrlProtectionIpc>();
        builder.Register(c => new MelranexGrpcServerRouter(Channel, Capability, c.Resolve<IEnumerable<IGrpcServiceBuilder>>()))
            .SingleInstance();
        builder.RegisterType<IpcRouteLogger>().As<IIpcRouteLogger>().SingleInstance();

        // Feature services: each IThreatProtectionService is stopped by Service on exit.
        builder.RegisterType<UrlProtection>().As<IUrlProtection>().As<IThreatProtectionService>().SingleInstance();
        builder.RegisterType<ThreatProtectionSettingsStore>().As<IThreatProtectionSettings>().As<IThreatProtectionSettingsStore>()
            .SingleInstance();

        builder.RegisterType<CrashReporting>().As<ICrashReporting>().SingleInstance();
        builder.RegisterType<AdditionalReportingInfoGatherer>().As<IAdditionalReportingInfoGatherer>();
        builder.RegisterType<HealthStatisticsProvider>().As<IHealthStatisticsProvider>();

        // Stand-ins (stubs/ThreatProtectionService.Platform) for the native filter library, the Windows
        // Firefox session check and the app's query pipe.
        builder.RegisterType<NativeUrlFilterAdapter>().As<IUrlProtectionAdapter>().SingleInstance();
        builder.RegisterType<FirefoxCloseDetector>().As<IFirefoxCloseDetector>();
        builder.RegisterType<UnconnectedQuerySource>().As<IQuerySource>();

        builder.RegisterType<Service>().SingleInstance();
        return builder.Build();
    }
}
