/*
 * Builds the Autofac container for the service. It starts a crash reporter, registers modules, an
 * open-generic MediatR notification handler and many singletons and transients, then returns the
 * built container. Several registrations use factory delegates instead of plain types. Each gRPC
 * callback interface gets one multi-client router, which GrpcClientRegistrator channel events fill
 * with clients. Two download paths each build their own resiliency handler around a fresh named
 * URL rotator, and each handler is hooked to VPN state so it knows when a connection is changing.
 * The OpenVPN template timer is wired by hand from TCP and UDP template chains that both download
 * through the shared FileDownloader.
 */
using System.Net.Http;
using Autofac;
using FeatureConfig.Core.Interfaces;
using Liberation.Configuration;
using MediatR;
using LorbeRel.FeatureConfig;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Certificates;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Infrastructure.FileInteraction;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.HttpHandlers;
using LorbeRel.Infrastructure.InternetOptions;
using LorbeRel.Infrastructure.Messaging;
using LorbeRel.Infrastructure.Parallel;
using LorbeRel.Infrastructure.Resiliency;
using LorbeRel.Infrastructure.Shell;
using LorbeRel.Infrastructure.Windows.Certificates;
using LorbeRel.Infrastructure.Windows.Connectivity;
using LorbeRel.Infrastructure.Windows.HttpHandlers;
using LorbeRel.Infrastructure.Windows.InternetOptions;
using LorbeRel.Infrastructure.Windows.Processes;
using LorbeRel.Infrastructure.Windows.Resiliency;
using LorbeRel.Infrastructure.Windows.Restart.System;
using LorbeRel.Infrastructure.Windows.Win32Service;
using LorbeRel.Infrastructure.Windows.WinDivert;
using LorbeRel.Infrastructure.Windows.WindowsRegistry;
using Lorberel.Infrastructure.Windows.Dns;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Parallel;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Core.Interfaces.WinDivert;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Resiliency;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging.Extensions.Autofac;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Actions;
using LorbeRel.Service.Events;
using LorbeRel.Service.HealthCheck;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.NativeFirewall;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.Service.OpenVpn.ConfigTemplate;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Update;
using LorbeRel.Service.PeriodicTasks;
using LorbeRel.Service.RemoteConfig;
using LorbeRel.Service.Session;
using LorbeRel.Service.Application.Modules;
using LorbeRel.Service.Security;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.Service.TcpConnectionsKiller;
using LorbeRel.Service.ThreatProtection;
using LorbeRel.Service.VpnInitializer;
using LorbeRel.Service.VpnService;
using LorbeRel.Service.Vpn.Configs;
using LorbeRel.Service.RestartOnDemand;
using LorbeRel.Shared.AutoFac;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.ServiceProxy.ThreatProtection;
using LorbeRel.ServiceProxy.HelpDesk;
using Melranex.Communication.Ipc.Helpers.Discovery;
using Melranex.Communication.Ipc.Routing.Client;
using Melranex.Marshall.IOCTL;
using Liberation.OS;
using Liberation.OS.Devices;
using Liberation.OS.Processing;
using Liberation.OS.WindowsRegistry;
using Liberation.PacketDivert.Extensions.Autofac;
using Liberation.ServiceModel.Server;
using Liberation.Network;
using FendaTo.Worker;
using Restarter.Client;
using Melranex.LibNudler;
using LorbeRel.WinDivert.Utils;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.Service.Application
{
    /// <summary>
    /// Static composition root, with no state of its own; every member only adds registrations to a
    /// ContainerBuilder.
    /// </summary>
    internal static class ContainerProvider
    {
        /// <summary>
        /// Each call creates a new reporter and a new container, so calling it twice gives two
        /// independent object graphs and two reporter registrations.
        /// </summary>
        public static IContainer BuildContainer()
        {
            // The reporter is built outside the container with its own
            // SandboxAssembliesCacheProvider. This is a different object from the
            // ISandboxAssembliesCacheProvider singleton the container later resolves.
            var reporter = new BareBugsnagReporter(ConstResources.CrashReportingApiKey, new SandboxAssembliesCacheProvider());
            // Called before any registration, and the same instance is handed to the container
            // below through AddInstance. Resolving IBareBugsnagReporter therefore returns this
            // object, not a new one.
            reporter.RegisterReporter();

            var builder = new ContainerBuilder();

            builder.Register(context =>
            {
                // The context passed to a registration delegate is only valid while that resolve
                // is running. Resolving IComponentContext gives a context the ServiceFactory
                // lambda can keep using on later Resolve(t) calls.
                var c = context.Resolve<IComponentContext>();
                return new ServiceFactory(t => c.Resolve(t));
            });

            builder
                .Modules()
                .Add<AutoMapperServiceModule>()
                .Add<ServiceFeatureConfigModule>()
                .Add<LiberationConfigModule>()
                .Add<UpdaterModule>()
                .Add<GrpcServicesModule>()
                .Add<MeshnetModule>()
                .Add<CrashReportingModule>()
                .Add<SettingsModule>()
                .Add<VpnManagerModule>()
                .Add<FirewallModule>()
                .Add<HelpDeskModule>();

            // Open generic registration. For any notification type N, MediatR receives a
            // ServiceToAppNotificationHandler<N> among the INotificationHandler<N> instances.
            builder.RegisterGeneric(typeof(Events.ServiceToAppNotificationHandler<>))
                .As(typeof(INotificationHandler<>));

            builder
                .Singletons()
                .Add<SandboxAssembliesCacheProvider, ISandboxAssembliesCacheProvider>()
                .Add<CustomMediator, IMediator>()
                .AddInstance<IBareBugsnagReporter>(reporter)
                .Add<EmbeddedCertificatesRepository, ICertificatesRepository>()
                .Add<CertificateValidator, ICertificateValidator>()
                .Add<ApiRequestLogger>()
                .Add<DirectoryPathProvider, IDirectoryPathProvider>()
                .Add<ServiceErrorHandler>(removeDefaultConstructor: true)
                .Add<ServiceRestartOnDemand, IServiceRestartOnDemand>()
                .Add<Bootstrapper>()
                .Add<ProcessTerminator>()
                .Add<OSInfo>()
                .Add<ValsaLiaConfigProvider>()
                .Add<VpnCredentialsProvider>()
                .Add<DnsResolver, IDnsResolver>()
                .Add<LeakGuard>()
                .Add<TemporaryLeakProtectionService, ITemporaryLeakProtectionService>()
                .Add<WhitelistedAppsProvider, IWhitelistedAppsProvider>();

            builder
                .Transients()
                .Add<SequentialTaskFactory>(removeDefaultConstructor: true)
                .Add<PeriodicTaskFactory>(removeDefaultConstructor: true)
                .Add<Cache>();

            // Each of these four calls registers one single-instance router proxy for its callback
            // interface. Callers share that proxy, and it fans out to every channel added so far.
            RegisterMultiClientInterface<IMeshnetEventsCallbackGrpc>(builder);
            RegisterMultiClientInterface<IVpnServiceCallbackGrpc>(builder);
            RegisterMultiClientInterface<IHelpDeskEventCallbackGrpc>(builder);
            RegisterMultiClientInterface<IServiceStatusNotifierGrpc>(builder);

            builder
                .Singletons()
                .Add<VpnEventsCallback>()
                .Add<Service>()
                .Add<SessionManager>()
                .Add<ActionsManager>()
                .Add<EventsManager>()
                .Add<TcpConnectionKiller, ITcpConnectionKiller>()
                .Add<ProcessInformationService, IProcessInformationService>()
                .Add<TcpConnectionKillerFacade, ITcpConnectionKillerFacade>()
                .Add<TcpConnectionKillerFacadeManager, ITcpConnectionKillerFacadeManager>()
                .Add<ProxyContractsMapper>()
                .Add<InprocHostFactory>()
                .Add<WindowsRegistryManager, IRegistryManager>()
                .Add<WindowsRegistryFacade, IRegistryFacade>()
                .Add<WindowsUserRepository, IWindowsUserRepository>()
                .Add<InternetOptionsWrapper, IInternetOptionsWrapper>()
                .Add<MainAdapterInformationProvider, IMainAdapterInformationProvider>()
                .Add<NativeFirewallWrapper, INativeFirewall>()
                .Add<PipeDiscoveryMonitor, IPipeDiscoveryMonitor>()
                .Add<InternetKillSwitchManager, IInternetKillSwitchManager>()
                .Add<LocalNetworkBlocker>()
                .Add<NudlerGenerator, INudlerGenerator>()
                .Add<NudlerUrlProvider, IUrlGenerator>()
                .Add<AvailableUrlContainer, IAvailableUrlContainer>()
                .Add<ResiliencyHandlerExceptionValidator, IResiliencyHandlerExceptionValidator>();

            // Named only, so it never becomes the default IResiliencyUrlRotator. It has no
            // SingleInstance, so under Autofac's default lifetime every ResolveNamed creates a
            // separate rotator built with the "downloads" subdomain.
            builder
                .RegisterType<ResiliencyUrlRotator>()
                .WithParameter("subdomain", "downloads")
                .Named<IResiliencyUrlRotator>("DownloadsResiliencyUrlRotator");

            // The default rotator has no subdomain parameter. One shared instance answers both
            // IResiliencyUrlRotator and IResiliencyUrlGeneric.
            builder
                .RegisterType<ResiliencyUrlRotator>()
                .As<IResiliencyUrlRotator>()
                .As<IResiliencyUrlGeneric>()
                .SingleInstance();

            // Because of SingleInstance below, this factory runs once, on first resolve. The VPN
            // hook and the notification therefore happen once.
            builder.Register(c =>
            {
                var ctx = c.Resolve<IComponentContext>();
                // A fresh rotator owned by this downloader. It is not shared with the
                // feature-config provider, which resolves its own.
                var rotator = ctx.ResolveNamed<IResiliencyUrlRotator>("DownloadsResiliencyUrlRotator");
                IResiliencyHandler resiliencyHandler = new ResiliencyHandlerWithRotator(rotator, ctx.Resolve<ITaskFactory>(), LorbeRel.Core.Common.Consts.ApiRequestDefaultTimeout, ctx.Resolve<IResiliencyHandlerExceptionValidator>());
                // Subscribes the handler to VPN status changes before the downloader exists, so
                // the flag is maintained from the first request onward.
                VpnChangingForResiliency(ctx, resiliencyHandler);
                // Announces the handler's runtime type name, which is ResiliencyHandlerWithRotator
                // for the object created just above.
                ctx.Resolve<IMessagingBus>().RaiseEvent(new ResiliencyImplementationChangedNotification(resiliencyHandler.GetType().Name));

                // The handler factories all return fresh objects except the resiliency one. That
                // lambda returns the same captured instance every time it is called. The cast to
                // DelegatingHandler is checked at run time and throws if the handler type does not
                // derive from it.
                return new FileDownloader(rotator, c.Resolve<IStaticAppSettings>(),
                    new CertificatesValidationHandler(ctx.Resolve<ICertificateValidator>()),
                    () => (DelegatingHandler)resiliencyHandler,
                    () => new DnsResolvingHandler(),
                    () => new LoggingHandler());
            })
            .As<FileDownloader>()
            .SingleInstance();

            // Registers the feature-config IFileProvider. It has a second, separate download
            // pipeline with its own rotator and handler.
            RegisterFileProvider(builder);

            builder
                .Singletons()
                .Add<ServicePeriodicTasksTimesStorage, ITimesStorage>()
                .Add<PeriodicTasksTimeManager>()
                .Add<LocalConfigManager, ILocalConfigManager>()
                .Add<RemoteConfigProvider, IRemoteConfigProvider>()
                .Add<CdnBasedConfigManager, IConfigManager>()
                .Add<NetworkInterfaces>()
                .Add<VpnInitializerByTechnology>()
                .Add<WorkerStarter, IWorkerStarter>()
                .Add<SystemRestartService>()
                .Add<RestarterClient, IServiceRestarter>()
                .Add<MelranexLwf, IMelranexLwf>()
                .Add<ThreatProtectionProxy, IThreatProtectionProxy>()
                .Add<ThreatProtectionWFPProxy, IThreatProtectionWFPProxy>()
                .Add<ThreatProtectionWinDivertProxy, IThreatProtectionWinDivertProxy>()
                .Add<LorbeRelDirectoryDetector, ILorbeRelDirectoryDetector>()
                .Add<LorbeRelWinDivertLocator, ILorbeRelWinDivertLocator>()
                .Add<ServiceInstallerWrapper, IServiceInstaller>()
                .Add<WinDivertLocator, IWinDivertLocator>()
                .Add<InstanceSafeWinDivertInteractor, IInstanceSafeWinDivertInteractor>()
                .Add<SplitTunnelingService, ISplitTunnelingService>()
                .Add<SplitTunnelingServiceManager, ISplitTunnelingServiceManager>()
                .Add<SplitTunnelingSettingsProvider, ISplitTunnelingSettingsProvider>()
                .Add<ThreatProtectionWindowsService>()
                .Add<ThreatProtectionWFPControl, IThreatProtectionWFPControl>()
                .Add<ThreatProtectionWinDivertControl, IThreatProtectionWinDivertControl>()
                .Add<NetworkAdapterInformationService, INetworkAdapterInformationService>()
                .Add<Win32ServiceInformationProvider, IServiceInformationProvider>()
                .Add<MainNetworkAdapterInformationRepository, IMainNetworkAdapterInformationRepository>()
                .Add<FileIO, IFileIO>()
                .Add<ProcessLauncher, IProcessLauncher>()
                .Add<MelranexProcessLauncher, IMelranexProcessLauncher>()
                .Add<FileSigningValidatorAdapter, IFileSigningValidator>()
                .Add<EventStore, IEventStore>()
                .Add<MessageCenter, IMessageCenter>()
                .Add<EventSessionIdProvider, IEventSessionIdProvider>()
                .Add<MessagingBus, IMessagingBus>();

            // A hand-built graph, one chain per protocol. From the inside out, a remote template
            // downloads through the shared FileDownloader, a file-backed layer wraps it, and a
            // cached layer keyed by protocol sits on top. TCP and UDP differ only in the
            // VpnProtocol value passed at every level.
            builder
                .Register<OpenVpnConfigTemplatesUpdateTimer>(c =>
                    new OpenVpnConfigTemplatesUpdateTimer(
                        c.Resolve<IPeriodicTaskFactory>(),
                        new FileBackedCachedOpenVpnConfigTemplate(
                            c.Resolve<Cache>(),
                            new FileBackedOpenVpnConfigTemplate(VpnProtocol.OpenVpnTcp, new RemoteOpenVpnConfigTemplate(
                                c.Resolve<FileDownloader>(), VpnProtocol.OpenVpnTcp)),
                            new TemplateCacheKeyByVpnProtocol(VpnProtocol.OpenVpnTcp)),
                        new FileBackedCachedOpenVpnConfigTemplate(
                            c.Resolve<Cache>(),
                            new FileBackedOpenVpnConfigTemplate(VpnProtocol.OpenVpnUdp, new RemoteOpenVpnConfigTemplate(
                                c.Resolve<FileDownloader>(), VpnProtocol.OpenVpnUdp)),
                            new TemplateCacheKeyByVpnProtocol(VpnProtocol.OpenVpnUdp)))
                ).SingleInstance();

            builder.AddPacketDivert();
            builder.AddLogging();

            // All registrations, including those added by the modules and by AddPacketDivert and
            // AddLogging, must be in place before this call. Registrations added after Build do
            // not reach the returned container.
            return builder.Build();
        }

        /// <summary>
        /// The class constraint is required because Autofac's As&lt;T&gt;() and the delegate's
        /// return type need a reference type.
        /// </summary>
        private static void RegisterMultiClientInterface<T>(ContainerBuilder builder)
                 where T : class
        {
            builder.Register(ctx =>
            {
                // One router per T, because the registration below is single instance. The first
                // resolve of T creates it, and it lives for the container's lifetime.
                var router = new MelranexGrpcMultiClientRouter();
                var grpcClientRegistrator = ctx.Resolve<GrpcClientRegistrator>();
                // Only channels raised after this first resolve reach the router. The handler is
                // never unsubscribed, so the registrator keeps the router alive.
                grpcClientRegistrator.ChannelAdded += (
                    (sender, channel)
                      => router.AddClient<T>(channel));
                // The returned T stands in for the router. Callers hold this object, while clients
                // are added behind it as channels arrive.
                return router.Get<T>();
            }).As<T>().SingleInstance();
        }

        private static void VpnChangingForResiliency(IComponentContext context, IResiliencyHandler resiliencyHandler)
        {
            // Sets the flag to true only for Connecting or Disconnecting, and to false for every
            // other state. For example, a Connecting event sets it to true and a later Connected
            // event sets it back to false. Every call adds another subscription, and this file
            // calls it once from each download factory.
            context.Resolve<VpnEventsCallback>().StatusChanged += (sender, args) => resiliencyHandler.VpnChangingConnection = args.State is VpnStateProxy.Connecting or VpnStateProxy.Disconnecting;
        }

        private static void RegisterFileProvider(ContainerBuilder builder)
        {
            builder.Register(c =>
            {
                var ctx = c.Resolve<IComponentContext>();
                var rotator = ctx.ResolveNamed<IResiliencyUrlRotator>("DownloadsResiliencyUrlRotator");
                // Differs from the FileDownloader path in three ways: it uses
                // DownloadRequestDefaultTimeout, passes the "Feature Config -" prefix, and raises
                // no ResiliencyImplementationChangedNotification.
                IResiliencyHandler resiliencyHandler = new ResiliencyHandlerWithRotator(rotator, ctx.Resolve<ITaskFactory>(), LorbeRel.Core.Common.Consts.DownloadRequestDefaultTimeout, ctx.Resolve<IResiliencyHandlerExceptionValidator>(), "Feature Config -");
                VpnChangingForResiliency(ctx, resiliencyHandler);

                // The inner FileDownloader is never registered, so it is reachable only through
                // this provider. Its handler chain has no LoggingHandler.
                return new FeatureConfigFileProvider(new FileDownloader(rotator, c.Resolve<IStaticAppSettings>(),
                    new CertificatesValidationHandler(ctx.Resolve<ICertificateValidator>()),
                    () => (DelegatingHandler)resiliencyHandler,
                    () => new DnsResolvingHandler()));
            }).As<IFileProvider>().AsSelf().SingleInstance();
        }
    }
}
