/*
 * Assembles the Autofac container that the Windows service resolves its components from, and wraps
 * it in a MelranexContainer. Build starts from the descriptors already in the IServiceCollection,
 * then adds the feature modules, the MediatR wiring, the chained component lists and the HTTP
 * pieces from RegisterHttpProcessor. Packet-divert and logging registrations come last. With
 * Autofac's default, the last registration of a service is the one resolved, so this order decides
 * which implementation wins. All registration has to happen before builder.Build() is called,
 * because the built container can no longer be changed.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Melranex.Communication.Ipc.Discovery;
using Liberation.Configuration;
using Liberation.Network;
using Liberation.OS.Devices;
using Liberation.OS.Devices.Interfaces;
using Liberation.OS.Processing;
using Liberation.OS.WindowsRegistry;
using Liberation.PacketDivert.Extensions.Autofac;
using FendaTo.Worker;
using BrareVan.LorbeRel.Audit;
using BrareVan.LorbeRel.Connection.Configuration;
using BrareVan.LorbeRel.Http;
using BrareVan.LorbeRel.Http.Configuration;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Security;
using BrareVan.LorbeRel.Security.Connection.Vpn;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.WebSockets.Modules;
using LorbeRel.Core;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Infrastructure.AppCenterToggler;
using LorbeRel.Infrastructure.Connectivity;
using LorbeRel.Infrastructure.CrashReporting.AppCenterCrashReporting;
using LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;
using LorbeRel.Infrastructure.DomainBlock;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.FileInteraction;
using LorbeRel.Infrastructure.Network;
using LorbeRel.Infrastructure.Parallel;
using LorbeRel.Infrastructure.Processes;
using LorbeRel.Infrastructure.Shell;
using LorbeRel.Infrastructure.WindowsRegistry;
using LorbeRel.Infrastructure.Win32Service;
using LorbeRel.Infrastructure.WinDivert;
using LorbeRel.Nat.Autofac;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Actions;
using LorbeRel.Service.Application.Modules;
using LorbeRel.Service.Authorization;
using LorbeRel.Service.Events;
using LorbeRel.Service.HealthCheck;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.Service.PeriodicTasks;
using LorbeRel.Service.RemoteConfig;
using LorbeRel.Service.RestartOnDemand;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.Service.TcpConnectionsKiller;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Shared.Modules;
using LorbeRel.Startup;
using LorbeRel.WinDivert.Utils;
using LorbeRel.WinDivert.Utils.Interfaces;
using Restarter.Client;
using MediatorModule = LorbeRel.Shared.Modules.MediatorModule;
using MelranexContainer = LorbeRel.Startup.MelranexContainer;
using Melranex.Logging.Extensions.Autofac;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.WinDivert;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.Windows.Connectivity;
using LorbeRel.Infrastructure.Windows.Dns;
using LorbeRel.Infrastructure.Windows.Processes;
using LorbeRel.Infrastructure.Windows.Win32Service;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using TcpConnectionKiller = LorbeRel.Infrastructure.Windows.Connectivity.TcpConnectionKiller;
using ITcpConnectionKiller = LorbeRel.Infrastructure.Windows.Connectivity.ITcpConnectionKiller;
using ITcpConnectionKillerFacade = LorbeRel.Infrastructure.Windows.Connectivity.ITcpConnectionKillerFacade;

namespace LorbeRel.Service.Configuration;

/// <summary>
/// Builds the dependency injection container for the Windows service application.
/// </summary>
internal static class ServiceContainerBuilder
{
    /// <summary>
    /// Builds the dependency injection container for the Windows service application.
    /// </summary>
    /// <param name="serviceCollection">The service collection containing service descriptors.</param>
    /// <returns>A <see cref="MelranexContainer"/> instance.</returns>
    public static MelranexContainer Build(IServiceCollection serviceCollection)
    {
        // Every registration below goes onto this one builder, and it is built exactly once at the
        // end of the method.
        ContainerBuilder builder = new();
        // Copies the Microsoft.Extensions.DependencyInjection descriptors into Autofac first.
        // Anything registered later for the same service type replaces them as the default
        // resolution, while enumerable resolution still returns all of them.
        builder.Populate(serviceCollection);

        // This lambda has no lifetime call, so it is instance-per-dependency. Each resolve of
        // IServiceProvider gets a new AutofacServiceProvider over the lifetime scope doing the
        // resolving, not over the root container.
        builder.Register(context =>
        {
            // The lambda's context parameter is only valid during this resolve. Resolving
            // IComponentContext gives a context that can be used afterwards, and the
            // ILifetimeScope taken from it is then held by the provider.
            IComponentContext componentContext = context.Resolve<IComponentContext>();
            // MediatR 12 resolves through IServiceProvider (its ServiceFactory delegate is gone)
            return (System.IServiceProvider)new AutofacServiceProvider(componentContext.Resolve<ILifetimeScope>());
        });

        // Modules go in before the explicit registrations that follow. If a module and a later
        // line register the same service, the later line becomes the default.
        RegisterModules(builder);

        // The mediator module receives three assemblies: the core assembly, the service assembly,
        // and the assembly that defines UserStatusChanged.
        builder.RegisterModule(new MediatorModule([LorbeRelCoreAssembly.Value, LorbeRelServiceAssembly.Value, typeof(UserStatusChanged).Assembly]));

        // This is an open generic registration. For any notification type T, resolving
        // INotificationHandler<T> can produce a ServiceToAppNotificationHandler<T>. Because
        // MediatR resolves handlers through the IServiceProvider registered above, this handler
        // sits alongside any others found for T.
        builder.RegisterGeneric(typeof(ServiceToAppNotificationHandler<>))
            .As(typeof(INotificationHandler<>));

        // The Bugsnag reporter is created by hand (it reads the entry assembly's version itself),
        // so it can be built before the container exists.
        builder.Singletons()
            .Add<SandboxAssembliesCacheProvider, ISandboxAssembliesCacheProvider>()
            .AddInstance<IBareBugsnagReporter>(new BareBugsnagReporter(ConstResources.CrashReportingApiKey))
            .Add<ServiceAppCenterToggler>(asImplementedInterfaces: true, asSelf: true)
            .Add<AppCenterCrashReporting, Core.Interfaces.ErrorHandling.ICrashReportingClient>()
            .Add<DirectoryPathProvider, Core.Interfaces.FileInteraction.IDirectoryPathProvider>()
            .Add<ServiceRestartOnDemand, IServiceRestartOnDemand>()
            .Add<ProcessTerminator>()
            .Add<TalbeZoHosts, Core.Interfaces.Settings.ITalbeZoHosts>()
            .Add<DnsResolver, IDnsResolver>()
            .Add<Security.LeakGuard, Contracts.Interfaces.Security.ILeakGuard>(asImplementedInterfaces: true, asSelf: true)
            .Add<Security.TemporaryLeakProtectionService, Contracts.Interfaces.Security.ITemporaryLeakProtectionService>(asImplementedInterfaces: true, asSelf: true)
            .Add<WhitelistedAppsProvider, IWhitelistedAppsProvider>()
            .Add<KillSwitchConnectionMonitor>(asImplementedInterfaces: true, asSelf: true);

        // The lifetime for this chain comes from the Transients() helper. The optional
        // asImplementedInterfaces and asSelf flags decide whether a component can be requested by
        // its concrete type, its interfaces, or both.
        builder.Transients()
            .Add<PeriodicTaskFactory>(asImplementedInterfaces: true, asSelf: true)
            .Add<WebSocket.WebSocketServerStarter>(asImplementedInterfaces: true, asSelf: true)
            .Add<Core.Common.Cache>()
            .Add<AppCenterInfoParser, IAppCenterInfoParser>();

        // This second singleton chain only adds more registrations. Splitting it from the first
        // chain changes nothing except order, which matters only where two lines register the same
        // service.
        builder.Singletons()
            .Add<SequentialTaskFactory>(asImplementedInterfaces: true, asSelf: true)
            .Add<Service>()
            .Add<Session.SessionManager, Contracts.Session.ISessionManager>()
            .Add<ActionsManager>()
            .Add<EventsManager>()
            .Add<TcpConnectionKiller, ITcpConnectionKiller>()
            .Add<ProcessInformationService, Core.Interfaces.IProcessInformationService>()
            .Add<Infrastructure.Windows.CurrentProcessDiagnostics.ProcessDiagnosticsRetriever, Core.Interfaces.CurrentProcessMonitoring.IProcessDiagnosticsRetriever>()
            .Add<TcpConnectionKillerFacade, ITcpConnectionKillerFacade>()
            .Add<TcpConnectionKillerFacadeManager, Contracts.Interfaces.TcpConnectionsKiller.ITcpConnectionKillerFacadeManager>()
            .Add<WindowsRegistryManager, IRegistryManager>()
            .Add<WindowsRegistryFacade, Core.Interfaces.WindowsRegistry.IRegistryFacade>()
            .Add<WindowsUserRepository, IWindowsUserRepository>()
            .Add<Instrumentation.ServiceEnvironmentFacade, Core.Interfaces.Instrumentation.IEnvironmentFacade>()
            .Add<NetworkInterfaceRepository, INetworkInterfaceRepository>()
            .Add<NetworkInterfaceProvider, INetworkInterfaceProvider>()
            .Add<MainAdapterInformationProvider, IMainAdapterInformationProvider>()
            .Add<PipeDiscovery, IPipeDiscovery>()
            .Add<InternetKillSwitchManager, IInternetKillSwitchManager>()
            .Add<LocalNetworkBlocker>();

        // The HTTP infrastructure module is registered before the HTTP pieces in
        // RegisterHttpProcessor. If both register the same service, RegisterHttpProcessor's
        // registration wins.
        builder.RegisterModule<HttpInfrastructureModule>();
        // Must run before builder.Build(). It adds the header configuration, the VPN connection
        // checks, the token storage and notifier, and the HTTP module.
        RegisterHttpProcessor(builder);

        // FileDownloader is registered with asSelf: true. It can therefore be resolved both as
        // IFileDownloader and by its concrete type.
        builder.Singletons()
            .Add<FileDownloader, IFileDownloader>(asSelf: true)
            .Add<SystemEventBus, Core.Interfaces.Events.ISystemEventBus>()
            .Add<LorbeRel.FeatureConfig.FeatureConfigFileProvider, global::FeatureConfig.Abstractions.IFileProvider>()
            .Add<ServicePeriodicTasksTimesStorage, Core.PeriodicTasks.ITimesStorage>()
            .Add<PeriodicTasksTimeManager>()
            .Add<LocalConfigManager, ILocalConfigManager>()
            .Add<RemoteConfigProvider, IRemoteConfigProvider>()
            .Add<CdnBasedConfigManager, IConfigManager>()
            .Add<NetworkInterfaces>()
            .Add<WorkerStarter, IWorkerStarter>()
            .Add<Infrastructure.Windows.Restart.System.SystemRestartService>()
            .Add<RestarterClient, IServiceRestarter>()
            .Add<Melranex.Marshall.IOCTL.MelranexLwf, Melranex.Marshall.IOCTL.IMelranexLwf>()
            .Add<LorbeRelDirectoryDetector, Core.Interfaces.FileInteraction.ILorbeRelDirectoryDetector>()
            .Add<LorbeRelWinDivertLocator, ILorbeRelWinDivertLocator>()
            .Add<ServiceInstallerWrapper, IServiceInstaller>()
            .Add<WinDivertLocator, IWinDivertLocator>()
            .Add<InstanceSafeWinDivertInteractor, IInstanceSafeWinDivertInteractor>()
            .Add<SplitTunnelingService>(asImplementedInterfaces: true, asSelf: true)
            .Add<SplitTunnelingServiceManager, ISplitTunnelingServiceManager>()
            .Add<SplitTunnelingSettingsProvider, ISplitTunnelingSettingsProvider>()
            .Add<NetworkAdapterInformationService, NetworkAdapter.INetworkAdapterInformationService>()
            .Add<Win32ServiceInformationProvider, Core.Interfaces.Resiliency.IServiceInformationProvider>()
            .Add<MainNetworkAdapterInformationRepository, IMainNetworkAdapterInformationRepository>()
            .Add<FileIO, Core.Interfaces.Files.IFileIO>()
            .Add<FileVersionParser, Core.Interfaces.Files.IFileVersionParser>()
            .Add<ProcessLauncher, Core.Interfaces.Shell.IProcessLauncher>()
            .Add<Infrastructure.Windows.Processes.MelranexProcessLauncher, Core.Interfaces.Shell.IMelranexProcessLauncher>()
            .Add<Infrastructure.Windows.Certificates.FileSigningValidatorAdapter, Infrastructure.Windows.Certificates.IFileSigningValidator>()
            .Add<Infrastructure.Windows.Certificates.FileSigningManager, Infrastructure.Windows.Certificates.IFileSigningManager>()
            .Add<EventStore, Core.Models.Notifications.IEventStore>()
            .Add<MessageCenter, Core.Interfaces.MessageQueue.IMessageCenter>()
            .Add<EventSessionIdProvider, Core.Interfaces.Events.IEventSessionIdProvider>()
            .Add<MessagingBus, Core.Interfaces.Bus.IMessagingBus>()
            .Add<ServiceEventFacade, Core.Interfaces.IEventFacade>()
            .Add<ServiceUiDispatcher, Core.Interfaces.IDispatcher>()
            .Add<BlockedDomainRemoteProvider, IBlockedDomainProvider>(asImplementedInterfaces: true, asSelf: true);

        // Runs after all the component lists. Any service it registers again overrides the earlier
        // registrations under Autofac's last-wins default.
        builder.AddPacketDivert();
        // Logging is the final addition before the container is built.
        builder.AddLogging();

        // Building the container locks all registrations; nothing can be added once the
        // MelranexContainer is returned.
        return new MelranexContainer(builder.Build());
    }

    /// <summary>
    /// Groups the HTTP-related registrations. Their order matters only for services registered more
    /// than once; in that case HttpModule, added last, takes precedence.
    /// </summary>
    private static void RegisterHttpProcessor(ContainerBuilder builder)
    {
        // No lifetime is set, so a new header configuration is built on each resolve. That means
        // every resolve calls Load() on the settings storage and reads the update channel current
        // at that moment, along with the entry assembly version from the singleton cache provider.
        // IsApp is fixed to false for this process.
        builder.Register(context => new HttpAgentHeaderConfiguration
                               {
                                   UpdateChannel = context.Resolve<LorbeRel.Service.Settings.Storage.ISettingsStorage>().Load().UpdateChannel,
                                   Version = context.Resolve<ISandboxAssembliesCacheProvider>().EntryAssemblyVersion(),
                                   IsApp = false
                               });

        // AsImplementedInterfaces exposes this single instance under every interface it
        // implements, but not under its own concrete type.
        builder.RegisterType<VpnConnectionState>()
    .AsImplementedInterfaces()
    .SingleInstance();

        // A single shared instance, exposed under each of its interfaces. If it shares an
        // interface with the post-check, a single resolve returns whichever of the two was
        // registered later.
        builder.RegisterType<VpnConnectionChangingPreCheck>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // Registered after the pre-check. Where the two share an interface, this one is the
        // default for a single resolve, and both appear when the interface is resolved as an
        // enumerable.
        builder.RegisterType<VpnConnectionChangingPostCheck>()
            .AsImplementedInterfaces()
            .SingleInstance();

        // Registering TokenStorage as a single instance means every consumer of ITokenStorage sees
        // the same stored tokens.
        builder.RegisterType<TokenStorage>().As<ITokenStorage>().SingleInstance();
        // The notifier is also a singleton, so all consumers observe one shared notifier instance.
        builder.RegisterType<TokenEventNotifier>().As<ITokenEventNotifier>().SingleInstance();

        // Added last in this method, so its registrations override the ones above for any service
        // they share.
        builder.RegisterModule<HttpModule>();
    }

    /// <summary>
    /// Called from Build before any explicit registration, so the explicit registrations in Build
    /// can override what these modules register.
    /// </summary>
    private static void RegisterModules(ContainerBuilder builder)
    {
        // Autofac loads the modules in the order they are added here. Where two modules register
        // the same service, the module further down the list wins.
        builder.Modules()
            .Add<IpcDiscoveryModule>()
            .Add<ServiceFeatureConfigModule>()
            .Add<LiberationConfigModule>()
            .Add<UpdaterModule>()
            .Add<GrpcServicesModule>()
            .Add<MeshnetModule>()
            .Add<CrashReportingModule>()
            .Add<SettingsModule>()
            .Add<HelpDeskModule>()
            .Add<OpenVpnConfigModule>()
            .Add<FendaToModule>()
            .Add<StartupModule>()
            .Add<WebSocketModule>()
            .Add<NatModule>()
            .Add<ConnectionModule>()
            .Add<AuditModule>()
            .Add<CertificatesModule>();
    }
}
