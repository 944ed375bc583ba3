/*
 * Assembles the app's dependency-injection setup with Autofac. InfrastructureModule's Load pulls
 * in a set of sub-modules and sets up an IPC server under a per-start name. It then configures
 * in-process messaging over the assemblies listed in MessagingAssemblies.App and registers
 * transient and singleton implementations against their interfaces in grouped chains.
 * RegisterVpnServices runs last and adds the startup and background-process managers plus a
 * pre-built Win32ServiceManager. Autofac resolves only after the container is built, so the
 * textual order of the chains does not decide whether a dependency is available; it matters only
 * where one service is registered more than once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Application.Services.BackgroundProcess;
using LorbeRel.Application.Services.Updates;
using LorbeRel.Application.Services.UserJourney;
using LorbeRel.Application.Services.UserJourney.Interfaces;
using LorbeRel.Application.Services.WiFi;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.Instrumentation;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Infrastructure.AppSessionInfo;
using LorbeRel.Infrastructure.Browser;
using LorbeRel.Infrastructure.CurrentProcessMonitoring;
using LorbeRel.Infrastructure.DomainBlock;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Infrastructure.Impersonate;
using LorbeRel.Infrastructure.Instrumentation;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Infrastructure.Map;
using LorbeRel.Infrastructure.Processes;
using LorbeRel.Infrastructure.ServiceInfo;
using LorbeRel.Infrastructure.Servers.Api;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Infrastructure.Shell;
using LorbeRel.Infrastructure.UpSell;
using LorbeRel.Infrastructure.Win32Service;
using LorbeRel.Infrastructure.WindowsRegistry;
using LorbeRel.Infrastructure.WindowsSettings;
using Liberation.Configuration;
using Liberation.OS;
using Liberation.OS.Startup;
using Liberation.OS.TaskScheduler;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Notifications;
using BrareVan.LorbeRel.Security;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.Communication.InProcess.Autofac;
using LorbeRel.Application.Services.TPLiteDnsRequestTracer;
using LorbeRel.Infrastructure.Connectivity;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Shared.Extensions.Autofac;
using ServerAnalyticsSender = LorbeRel.Infrastructure.Servers.Api.ServerAnalyticsSender;
using LorbeRel.Application.Services.PreferredLocation;
using Liberation.OS.Win32Services;
using LorbeRel.Core.Localization;
using Module = Autofac.Module;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Infrastructure.Windows.Processes;
using LorbeRel.Infrastructure.Windows.Win32Service;
using LorbeRel.Infrastructure.Windows.SplitTunneling;
using LorbeRel.Infrastructure.Windows.ServiceInfo;
using ServiceSettingsManager = LorbeRel.Infrastructure.Windows.Settings.WCFService.ServiceSettingsManager;
using SettingsServiceClient = LorbeRel.Infrastructure.Windows.Settings.WCFService.SettingsServiceClient;
using SettingsProxyContractsMapper = LorbeRel.Infrastructure.Windows.Settings.WCFService.SettingsProxyContractsMapper;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.States.Processes;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Infrastructure.TrustPass;
using LorbeRel.Infrastructure.Windows.Meshnet;
using LorbeRel.Infrastructure.Windows.Vpn.WCFService;
using LorbeRel.Shared.Net48.Ipc;
using Melranex.Communication.Ipc.AutoFac;

namespace LorbeRel.Configuration.Ioc;

/// <summary>
/// An Autofac module, so Load runs against whichever builder it is registered on. No field keeps
/// state between calls, and the Guid in the IPC server name is the only value that differs from one
/// load to the next.
/// </summary>
public class InfrastructureModule : Module
{
    /// <summary>
    /// Works in five steps: sub-modules, the IPC server, in-process messaging, the grouped
    /// transient and singleton chains, and finally RegisterVpnServices. The IPC server name joins a
    /// fixed prefix with Guid.NewGuid(), so each load yields a different name: the prefix followed
    /// by a 36-character hyphenated GUID string.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Sub-modules handed to the Modules() chain. ResiliencyModule is written with its full
        // namespace, so it is the one in LorbeRel.Configuration.Ioc.Infrastructure, even though
        // that namespace is also imported at the top of the file.
        builder.Modules()
            .Add<GrpcInfrastructureModule>()
            .Add<NetworkModule>()
            .Add<CrashReportingModule>()
            .Add<AnalyticsModule>()
            .Add<SettingsInfrastructureModule>()
            .Add<FendatoInfrastructureModule>()
            .Add<ApiModule>()
            .Add<WindowsInfrastructureModule>()
            .Add<ServersInfrastructureModule>()
            .Add<SecurityModule>()
            .Add<IpcDiscoveryModule>()
            .Add<LorbeRel.Configuration.Ioc.Infrastructure.ResiliencyModule>() // the URL rotator the Threat Protection URL provider takes
            .Add<NotificationsInfrastructureModule>()
            .Add<VpnConnectionInfrastructureModule>()
            .Add<Core.VpnConnectionModule>()
            .Add<MediatorModule>();

        // the app's own IPC server (a new name each start, as the service's), hosting every
        // registered IGrpcServiceBuilder; the service's discovery finds it by the types it serves
        builder.BuildIpcServer("DraviRel\\LorbeRel\\LorbeRelApp_" + System.Guid.NewGuid(), "", "LorbeRelApp");

        // The messaging configuration is fixed at this point. IsQaBuild() returns false, so
        // UseAdditionalLogging stays off. Assemblies receives a fresh array that ToArray() copies
        // from MessagingAssemblies.App, so the module gets its own array rather than the shared
        // list. SynchronizationContextAccessor is a lambda, so ShellSynchronizationContext.Current
        // is read each time the accessor is invoked, not once when this module loads.
        builder.RegisterModule(new InProcessMessagingModule(
            new InProcessMessagingConfiguration
            {
                UseAdditionalLogging = IsQaBuild(),
                Assemblies = MessagingAssemblies.App.ToArray(),
                SynchronizationContextAccessor = () => ShellSynchronizationContext.Current,
            }));

        // LocalizationManagerInitializer and ServiceSettingsManagerInitializer are flagged
        // eagerStart here, while LocalizationManager and ServiceSettingsManager only appear as
        // singletons in the next chain. Listing the initializers first does no harm, because
        // nothing is resolved until the container is built.
        builder.Transients()
            .Add<LocalizationManagerInitializer>(eagerStart: true, registerInterface: true)
            .Add<UserDeviceSettingsProvider, IUserDeviceSettingsProvider>()
            .Add<ServiceSettingsManagerInitializer>(eagerStart: true, asImplementedInterfaces: true);

        // The main singleton chain. Most entries map one implementation to one interface. The
        // three-type-argument Adds name two service types for one class. SettingsServiceClient,
        // SplitTunnelingClient and SettingsProxyContractsMapper are given no interface at all.
        // CertificatesRepository's certificatesDir is Path.Combine of the AppDomain base directory
        // and "Certificates", so a base of C:\App\ gives C:\App\Certificates.
        builder.Singletons()
            .Add<SandboxAssembliesCacheProvider, ISandboxAssembliesCacheProvider>()
            .Add<ProcessLauncher, IProcessLauncher>()
            .Add<NativeLibrariesCollector, INativeLibrariesCollector>()
            .Add<GcMemoryUsageProvider, IGcMemoryUsageProvider>()
            .Add<ProcessDiagnosticsLogger>(eagerStart: true)
            .Add<LorbeRel.Infrastructure.Messaging.Logging.LoggerQueue, LorbeRel.Core.Interfaces.Logging.ILoggerQueue>()
            .Add<AppHealthStatisticsProvider, IAppHealthStatisticsProvider>(eagerStart: true, registerInterface: true)
            .Add<LocalizationManager, ILocalizationManager>()
            .Add<LanguageRepository, ILanguageRepository>()
            .Add<LocalizedUrlProvider, ILocalizedUrlProvider>()
            .Add<ApiExternalIpProvider, IIpProvider>()
            .Add<ServerAnalyticsSender, IServerAnalyticsSender>()
            .Add<ServerProvider, IServerProvider>()
            .Add<DedicatedServerProvider, IDedicatedServerProvider>()
            .Add<DedicatedServersClient, IDedicatedServersClient>()
            .Add<UrlValidator, IUrlValidator>()
            .Add<ForceLoginUrlOpener, IForceLoginUrlOpener>()
            .Add<UpsellInviteApiClient, IUpsellInviteApiClient>()
            .Add<WifiSecManager, IWifiSecManager>(eagerStart: true)
            .Add<CountryCodeRepository, ICountryCodeRepository>()
            .Add<RunActionAsUser, IRunActionAsUser>()
            .Add<BrowserInfoProvider, IBrowserInfoProvider>()
            .Add<PersistedRandomUpdateChannel, IUpdateChannel>()
            .Add<WeightedRandomChannel, IUpdateChannelWeighted>()
            .Add<ProcessInformationService, IProcessInformationService>()
            .Add<EventManagerClient, IEventManagerClient>()
            .Add<PowerBroadcastEventSubscriber, IPowerBroadcastEventSubscriber>()
            .Add<SystemEventBus, ISystemEventBus>()
            .Add<Win32ServiceInformationProvider, IServiceInformationProvider>()
            .Add<ServiceVersionInformationClient, IServiceVersionInformationClient>()
            .Add<Win32ServiceHealthManager, IServiceController>()
            .Add<EnvironmentFacade, IEnvironmentFacade>()
            .Add<WindowsRegistryFacade, IRegistryFacade>()
            .Add<ServiceSettingsManager, IServiceSettingsManager>()
            .Add<SettingsServiceClient>()
            .Add<SplitTunnelingClient>()
            .Add<SplitTunnelingManager, ISplitTunnelingManager>()
            .Add<PreferredLocationAnalyticsContextInitializer>(eagerStart: true, registerAfterConcreteResolves: true)
            .Add<AutoConnectAnalyticsContextInitializer>(eagerStart: true, registerAfterConcreteResolves: true)
            .Add<AutoConnectStateNotifier>(eagerStart: true)
            .Add<SettingsProxyContractsMapper>()
            .Add<QuestionnaireEligibilityValidator, IQuestionnaireEligibilityValidator>()
            .Add<BlockedDomainRemoteProvider, IBlockedDomainProvider>(asImplementedInterfaces: true, asSelf: true, eagerStart: true)
            .Add<AppStartupScheduler, IAppStartupScheduler>()
            .Add<LockScreenDetector, ILockScreenDetector>()
            .Add<BlockedDnsRequestTracingService>(eagerStart: true)
            .Add<VpnServerQueryHelper, IVpnServerQueryHelper>(asSelf: true, eagerStart: true)
            // the trusted-certificate register, loaded from the Certificates folder beside the app
            .Add<LorbeRel.Infrastructure.Certificates.CertificatesRepository, LorbeRel.Core.Interfaces.Repositories.ICertificatesRepository>(
                r => r.WithParameter("certificatesDir", System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Certificates")))
            .Add<LorbeRel.Infrastructure.Settings.DedicatedIpUpsellBannerSetting, LorbeRel.Core.Interfaces.Settings.IDedicatedIpUpsellBannerSetting>()
            .Add<AppStartup, IAppStartup>()
            // the pipe commands/events/queries hub, process states, the service clients
            .Add<InProcessPipeHub>(asImplementedInterfaces: true)
            .Add<PidStateMonitoring, IPidStateMonitoring>()
            // the before-init step that starts pipe discovery (the service's pipe, found by it)
            .Add<LorbeRel.Infrastructure.gRPC.PipeDiscoveryInitializer, LorbeRel.Core.Interfaces.Startup.IBeforeInit>()
            // also one of the services the app's IPC server hosts (the service's Meshnet callbacks)
            .Add<MeshnetServiceClient, IMeshnetServiceClient, Melranex.Communication.Ipc.Annotations.IGrpcServiceBuilder>()
            // the Meshnet devices and manager over the API and the service client, and the tunnel adapter state
            .Add<LorbeRel.Infrastructure.Meshnet.MeshnetApiClient, IMeshnetApiClient>()
            .Add<LorbeRel.Infrastructure.Meshnet.PersistentMeshnetKeysProvider, IPersistentMeshnetKeysProvider>()
            .Add<LorbeRel.Infrastructure.Meshnet.MeshnetDeviceRepository, IMeshnetDeviceRepository>()
            .Add<LorbeRel.Infrastructure.Meshnet.MeshnetManager, LorbeRel.Core.Interfaces.Meshnet.IMeshnetManager>()
            .Add<LorbeRel.Infrastructure.NetworkAdapter.NetworkAdaptersClient, LorbeRel.Core.Interfaces.Network.INetworkAdaptersClient>()
            .Add<GrpcCaller, IGrpcCaller>()
            .Add<VpnServiceRemote, IVpnServiceRemote>()
            .Add<VpnConnectionStateService, IVpnConnectionStateService>()
            .Add<InstanceCreator, IInstanceCreator>()
            .Add<TrustPassUrlProvider, ITrustPassUrlProvider>()
            .Add<UrlWithTrustPassLauncher, IUrlWithTrustPassLauncher>()
            .Add<LorbeRel.Application.Core.Services.Connection.ConnectionSuccessCounter, LorbeRel.Core.Interfaces.Connection.IConnectionSuccessCounter>()
            // the service's help desk, and the app's IPC server hosts its send-result callback
            .Add<LorbeRel.Infrastructure.Windows.HelpDesk.HelpDeskRepository, LorbeRel.Core.Interfaces.HelpDesk.IHelpDeskRepository, Melranex.Communication.Ipc.Annotations.IGrpcServiceBuilder>()
            // the leak guard the post-quantum demander turns on (MeshnetInfrastructureModule's line; the module's other lines are above) and the reconnect demander's temporary leak block
            .Add<LorbeRel.Infrastructure.Meshnet.MeshnetLeakGuardManager, IMeshnetLeakGuardManager, ITemporaryLeakProtectionManager>();

        // each consumer gets its own delayed task (VpnConnectionTimeoutHandler's timer)
        builder.Transients()
            .Add<LorbeRel.Application.Core.Extensions.DispatcherTimerDelayedTask, LorbeRel.Core.DelayedTasks.IDelayedTask>();

        // Being last matters only under Autofac's default rule that, when one service has several
        // registrations, the latest is what a single Resolve returns. None of the three types it
        // adds is registered in the other chains of this method.
        RegisterVpnServices(builder);

        // the breach scanner's subscriptions and breaches from the account API, the antivirus
        // detector the Threat Protection warning asks (Windows Security Center), and the UCP dark web
        // monitor's API client and adapter
        builder.Singletons()
            .Add<LorbeRel.Infrastructure.BreachScanner.BreachScannerInfoProvider, LorbeRel.Core.Interfaces.BreachScanner.IBreachScannerInfoProvider>()
            .Add<LorbeRel.Infrastructure.AntivirusDetector.AntivirusListProvider>()
            .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionAntivirusDetector, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IThreatProtectionAntivirusDetector>()
            .Add<LorbeRel.Infrastructure.Api.UcpDarkWebMonitorApiClient, LorbeRel.Core.Interfaces.UcpDarkWebMonitor.IUcpDarkWebMonitorApiClient>()
            .Add<LorbeRel.Infrastructure.UcpDarkWebMonitor.DarkWebMonitorApiAdapter, LorbeRel.Core.Interfaces.UcpDarkWebMonitor.IDarkWebMonitorApiAdapter>();

        // the multi-email dark web monitor's subscriptions and breaches from the account API
        builder.Singletons()
            .Add<LorbeRel.Infrastructure.DarkWebMonitor.DarkWebMonitorInfoProvider, LorbeRel.Core.Interfaces.DarkWebMonitor.IDarkWebMonitorInfoProvider>()
            // refer-a-friend's link from the account API and its share addresses
            .Add<LorbeRel.Infrastructure.Referrals.ReferralInfoProvider, LorbeRel.Core.Interfaces.Referrals.IReferralInfoProvider>()
            .Add<LorbeRel.Infrastructure.Referrals.SocialMediaLinkProvider, LorbeRel.Core.Interfaces.SocialMedia.ISocialMediaLinkProvider>()
            // my account's billing alert from the account API's user alerts
            .Add<LorbeRel.Infrastructure.BillingAlert.BillingAlertProvider, LorbeRel.Core.Interfaces.BillingAlert.IBillingAlertProvider>()
            // the user's product statuses the periodic product check reads
            .Add<LorbeRel.Infrastructure.UserProducts.UserProductsStatusProvider, BrareVan.LorbeRel.Security.Contracts.UserProduct.IUserProductsStatusProvider>();
    }

    /// <summary>
    /// These three singletons are registered after every other infrastructure service.
    /// Win32ServiceManager is handed over as a ready-made instance bound to the "lorberel-service"
    /// name, so the container never builds it and that name is the only one it manages.
    /// </summary>
    private static void RegisterVpnServices(ContainerBuilder builder)
    {
        // AppStartupManager is flagged asSelf and eagerStart next to its IAppStartupManager
        // mapping, and BackgroundProcessManager is flagged asImplementedInterfaces and eagerStart.
        // The Win32ServiceManager object is constructed right here, once per call of this method,
        // before the container exists.
        builder.Singletons()
            .Add<AppStartupManager, IAppStartupManager>(asSelf: true, eagerStart: true)
            .Add<BackgroundProcessManager>(asImplementedInterfaces: true, eagerStart: true)
            .AddInstance<Win32ServiceManager>(new Win32ServiceManager("lorberel-service"));
    }

    /// <summary>
    /// A constant false, so every build passes UseAdditionalLogging = false to the messaging
    /// configuration in Load.
    /// </summary>
    private static bool IsQaBuild() => false;
}

/// <summary>
/// Holds the assembly list handed to in-process messaging. Load copies App into
/// InProcessMessagingConfiguration.Assemblies.
/// </summary>
public static class MessagingAssemblies
{
    /// <summary>
    /// Six assemblies, read through their static Value members when MessagingAssemblies is first
    /// used. Callers only see IReadOnlyList&lt;Assembly&gt;, which offers no Add or Remove, and the
    /// readonly field cannot be reassigned.
    /// </summary>
    public static readonly IReadOnlyList<Assembly> App =
    [
        LorbeRel.Core.LorbeRelCoreAssembly.Value,
        LorbeRel.Application.BridaLialicationCoreAssembly.Value,
        SecurityContractsAssembly.Value,
        BrareVan.LorbeRel.Vpn.Contracts.AssemblyMarker.Value,
        BrareVan.LorbeRel.Notifications.AssemblyMarker.Value,
        BrareVan.LorbeRel.Security.Authentication.AssemblyMarker.Value
    ];
}
