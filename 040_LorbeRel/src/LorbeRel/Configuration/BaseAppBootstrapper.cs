/*
 * Builds the Autofac container from a fixed list of modules and drives the application's startup
 * from the WPF startup event. OnStartup first installs unhandled-exception reporting, then runs
 * the before-init executors. Next it starts every IRequireInitAfterCreate service in parallel and
 * hooks IPC contexts and event subscriptions while those services initialise. It waits for them,
 * loads the server cache from file, shows the shell and runs AppStartStrategy. Finally it applies
 * stored service settings, handles the launch arguments and runs the after-startup executor. Many
 * handlers resolve their collaborators from the container when they are wired up, or each time
 * they fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Application.Core.Services.Expiration;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.Services.Shell;
using LorbeRel.Application.Core.Services.ToastNotifications;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Application.Core.ViewModels.Status;
using LorbeRel.Application.Core.ViewModels.Tray;
using CachedServers = LorbeRel.Application.Services.Servers.CachedServers;
using ConnectionErrors = LorbeRel.Application.Handlers.ConnectionErrors;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Configuration.Ioc.AutofacBootstrapping;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.IP;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Core.Models.Notifications.Service;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Startup.Executors;
using LorbeRel.Startup.Executors.Startup;
using LorbeRel.Startup.Exceptions;
using ContractsServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;
using UnhandledExceptionArgs = LorbeRel.Core.Contracts.Models.Startup.UnhandledExceptionArgs;
using ToastArgsInitializeStrategy = LorbeRel.Application.Services.ToastNotifications.ToastArgsInitializeStrategy;
using TrayIconViewModel = LorbeRel.Application.ViewModels.Tray.TrayIconViewModel;
using RecentsViewModel = LorbeRel.Application.ViewModels.Tray.RecentsViewModel;
using SidePanelServersViewModel = LorbeRel.Application.ViewModels.SidePanel.SidePanelServersViewModel;

namespace LorbeRel.Configuration
{
    public abstract class BaseAppBootstrapper : AutofacBootstrapper
    {
        /// <summary>
        /// Used only to log a failed service restart in OnServiceStatusChanged.
        /// </summary>
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        protected BaseAppBootstrapper()
        {
        }

        /// <summary>
        /// Each concrete bootstrapper supplies its own restart behaviour.
        /// </summary>
        protected abstract void RestartApp();

        /// <summary>
        /// Only the first launch argument is passed on; with no arguments, FirstOrDefault hands
        /// null to the toast strategy.
        /// </summary>
        public virtual async Task InitializeByArgs(string[] args)
        {
            await Resolve<ToastArgsInitializeStrategy>().Execute(args.FirstOrDefault());
        }

        /// <summary>
        /// Modules are registered in this order. Under Autofac's default rules, when two modules
        /// register the same service, the later registration is the one resolved, so moving a
        /// module can change which implementation wins.
        /// </summary>
        protected override void ConfigureContainer(ContainerBuilder builder)
        {
            builder.RegisterModule(new InfrastructureModule());
            builder.RegisterModule(new FeatureConfigModule());
            builder.RegisterModule(new GrpcClientModule());
            builder.RegisterModule(new CoreModule());
            builder.RegisterModule(new CommandModule());
            builder.RegisterModule(new UIModule());
            // The notification bell's list and details, one instance each (the message scan would
            // build a new one per message).
            builder.RegisterModule(new Ioc.UI.ViewModels.InAppNotificationsModule());
            // The current shell's zones, layout, startup view handlers, commands and dialogs, and
            // its navigation services (NavigationService serves INavigationService and INavigator).
            builder.RegisterModule(new LorbeRel.Application.Configuration.ShellViewModelModule());
            builder.RegisterModule(new LorbeRel.Application.Configuration.NavigationServicesModule());
            builder.RegisterModule(new ConfigurableServicesModule());
            // Meshnet services, with the Meshnet preferences handler AppStartStrategy holds.
            builder.RegisterModule(new Ioc.Services.MeshnetModule());
            builder.RegisterModule(new AutoMapperModule());
            builder.RegisterModule(new UpdaterModule());
            builder.RegisterModule(new Startup.StartupModule());
            // onboarding's screens (the V2 conductor and its pages, express onboarding) and
            // its features and services (the startup's onboarding step takes IOnboardingInitializer)
            builder.RegisterModule(new Ioc.UI.ViewModels.OnboardingV2Module());
            builder.RegisterModule(new Ioc.UI.ViewModels.ExpressOnboardingModule());
            builder.RegisterModule(new Ioc.Services.OnboardingFeatureModule());
            // the Threat Protection screens, cards and dialogs, one instance each (the
            // message scan would build a new one per message).
            builder.RegisterModule(new Ioc.UI.ViewModels.ThreatProtectionModule());
        }

        /// <summary>
        /// The handler is async void, so an exception thrown after an await is posted back to the
        /// dispatcher. Exception reporting is registered first so that such failures reach the
        /// processor. Every later step depends on the ones before it, so reordering them changes
        /// what is ready when each one runs.
        /// </summary>
        protected override async void OnStartup(object sender, StartupEventArgs e)
        {
            RegisterUnhandledExceptionReporting();

            await Resolve<BeforeInitExecutor>().Execute();
            await Resolve<BeforeStartupExecutor>().Execute();

            // The init services start here but are not awaited until after the event hooks are in
            // place, so their work overlaps with the wiring below. If any of them fails,
            // Task.WhenAll surfaces that failure at the later await.
            var initServices = Task.WhenAll(Resolve<IEnumerable<IRequireInitAfterCreate>>().Select(x => x.Start(CancellationToken.None)));

            RegisterNotificationActivator();

            // The OR adds TLS 1.2 and 1.3 to whatever protocols are already enabled instead of
            // replacing them.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            // OnStartup runs on the UI thread, and the awaits above resume on the dispatcher's
            // context, so the context handed to the clients here is the UI one.
            Resolve<IVpnServiceRemote>().AttachSynchronizationContext(SynchronizationContext.Current);
            Resolve<IMeshnetServiceClient>().AttachSynchronizationContext(SynchronizationContext.Current);
            // the connection's state arrives on WcfVpnService, which the app's IPC server
            // (started here, once callbacks can be posted) serves to the service
            Resolve<IWcfVpnService>().AttachSynchronizationContext(SynchronizationContext.Current);
            // The result is discarded; the router is resolved only so that it gets constructed.
            Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>();

            await HookEvents();

            // Hooked events are in place before the init services are awaited, so events raised
            // during their initialisation are already handled.
            await initServices;
            await Resolve<AfterInitExecutor>().Execute();

            // The server cache is filled from disk before the shell is displayed.
            await PopulateServersCacheFromFile();

            await Resolve<BeforeDisplayRootViewExecutor>().Execute();

            await DisplayRootViewFor<ShellViewModel>();

            // Runs only after the root view exists, because the strategy works with the shell view
            // model.
            await Resolve<AppStartStrategy>().Execute();

            // Exceptions from applying stored settings are reported rather than thrown, so the
            // launch arguments and the after-startup executor still run.
            await SetupInitialServiceSettings();

            await InitializeByArgs(e.Args);

            Resolve<AfterStartupExecutor>().Execute();
        }

        /// <summary>
        /// Reads the servers stored on disk, maps each one through VpnServers.Map, compacts the
        /// description memory of the mapped array, and replaces the cached servers with the result.
        /// If the file holds no servers, an empty array replaces the cache.
        /// </summary>
        private async Task PopulateServersCacheFromFile()
        {
            var serversFromFile = await new FileBackedServers(null, Resolve<IServersFile>(), Resolve<IMessagingBus>()).ReadServers();
            var cacheAbleServers = Resolve<CachedServers>();
            var vpnServersResolved = Resolve<VpnServers>();
            var servers = serversFromFile.Select(server => vpnServersResolved.Map(server)).ToArray();
            // Compaction runs on the complete mapped array, before it is cached, so the cached
            // servers are the compacted instances.
            VpnServers.CompactDescriptionMemory(servers);
            await cacheAbleServers.OverrideCacheAsync(servers);
        }

        /// <summary>
        /// The errors observer is started and the expired-membership observer is constructed before
        /// any event subscriptions are added.
        /// </summary>
        private async Task HookEvents()
        {
            Resolve<ErrorsObserver>().Start();
            Resolve<ExpiredMembershipObserver>();
            HookEventGeneral();
            HookEventVpnConnectionIpResolving();
            HookEventVpnServiceConnected();
            await HookEventsForNotifyingUserChangedSubscribers();
            HookEventServiceHealthChecker();
            HookEventsForRecents();
            // ConnectionErrors handles VpnManagerErrorOccurred itself; resolved so it exists from startup.
            Resolve<ConnectionErrors>();
        }

        /// <summary>
        /// One processor instance is resolved and captured by all three handlers. The Bugsnag
        /// reporter is detached first, so the processor handles unhandled exceptions from here on.
        /// Only the unobserved-task case passes true as the second argument. For the AppDomain
        /// case, the as cast yields null when the thrown object is not an Exception.
        /// </summary>
        private void RegisterUnhandledExceptionReporting()
        {
            var unhandledExceptionProcessor = Resolve<UnhandledExceptionProcessor>();

            ResolveWithoutLifeTimeScope<IBareBugsnagReporter>().DetachFromListeningExceptions();

            Application.DispatcherUnhandledException +=
                (_, e) => { unhandledExceptionProcessor.Process(new UnhandledExceptionArgs(e.Exception, false, "DispatcherUnhandledException")); };
            TaskScheduler.UnobservedTaskException +=
                (_, e) => { unhandledExceptionProcessor.Process(new UnhandledExceptionArgs(e.Exception, true, nameof(TaskScheduler.UnobservedTaskException))); };
            AppDomain.CurrentDomain.UnhandledException +=
                (_, e) => { unhandledExceptionProcessor.Process(new UnhandledExceptionArgs(e.ExceptionObject as Exception, false, "UnhandledDomainException")); };
        }

        /// <summary>
        /// Registers the notification-center protocol action, so toast activations can be routed
        /// back to the app.
        /// </summary>
        private void RegisterNotificationActivator()
        {
            var helper = Resolve<IDesktopNotificationHelper>();
            helper.RegisterProtocol(Consts.NotificationCenterProtocolAction);
        }


        private void HookEventGeneral()
        {
            var jumplistManager = Resolve<IJumpListManager>();
            var tray = Resolve<TrayPopupSubHeaderBarViewModel>();
            var trayIconViewModel = Resolve<TrayIconViewModel>();
            var expiredMembershipObserver = Resolve<ExpiredMembershipObserver>();
            var p2pTrafficStatusObserver = Resolve<P2PTrafficStatusObserver>();
            var ispInformationProvider = Resolve<IIspInformationProvider>();

            var eventFacade = Resolve<IEventFacade>();
            // The tray header, the tray icon and the expired-membership observer handle the VPN
            // status notifications themselves; the observer, ISP and jump list updates are here.
            eventFacade.Subscribe<VpnConnectionStatusChanged>(async (e, ct) =>
            {
                // The P2P observer receives every state change, not only the settled ones.
                p2pTrafficStatusObserver.UpdateVpnState(e.State);

                // ISP details are refreshed only when the tunnel settles as connected or disconnected,
                // since those are the states where the external IP has changed.
                if (e.State is VpnState.Connected or VpnState.Disconnected)
                {
                    await ispInformationProvider.UpdateIspInformation(true);
                }

                // The jump list is updated only when the event carries a server description; the
                // name passed is null when ServerConnectRelatedInfo is null.
                if (e.ServerDescription is not null)
                {
                    jumplistManager.UpdateServerStates(e.ServerDescription.ServerConnectRelatedInfo?.Name, e.State);
                }
            });
            // Recents are stored by RecentsManager, a VpnConnectionStateChanged handler.
        }

        /// <summary>
        /// Each IpInsightsChanged event pushes the new IP insights to the status view model and
        /// completes synchronously.
        /// </summary>
        private void HookEventVpnConnectionIpResolving()
        {
            var eventFacade = Resolve<IEventFacade>();
            var connectionStatusViewModel = Resolve<VpnStatesStatusViewModel>();

            // IspInformationProvider raises IpChangedMessagingBusEvent on the bus itself with each
            // IpInsightsChanged; a failed lookup announces nothing.
            eventFacade.Subscribe<IpInsightsChanged>((e, ct) =>
            {
                connectionStatusViewModel.UpdateIp(e.IpInsightsInformation);
                return Task.CompletedTask;
            });
        }

        private void HookEventServiceHealthChecker()
        {
            Resolve<IEventFacade>()
                .Subscribe<ServiceRunningStatus>(OnServiceStatusChanged);
        }

        /// <summary>
        /// Converts the contract status to the bus status by name: ToString gives the enum member's
        /// name, and TryParse looks that name up in ServiceStatus, with Undefined as the fallback
        /// when parsing fails. For example, a contract value whose name also exists in
        /// ServiceStatus maps to that member. A value with no name formats as digits, which
        /// TryParse accepts as that number.
        /// </summary>
        private Task OnServiceStatusChanged(ServiceRunningStatus eventArgs, CancellationToken ct)
        {
            var messagingBus = Resolve<IMessagingBus>();
            var serviceController = Resolve<IServiceController>();
            var serviceStatus = eventArgs.Status;
            messagingBus.RaiseEvent(new ServiceStatusChangedMessagingBusEvent(
                Enum.TryParse(serviceStatus.ToString(), out ServiceStatus busStatus) ? busStatus : ServiceStatus.Undefined));

            // A stopped service is started by SilentServiceStarter, an IOnServiceStatusChange.
            switch (serviceStatus)
            {
                // Only Error triggers a restart, and only when silent start is available. A
                // LorbeRelCoreException from the restart is logged and swallowed; any other
                // exception leaves this handler.
                case ContractsServiceStatus.Error:
                    if (serviceController.SilentStartAvailable())
                    {
                        try
                        {
                            serviceController.RestartService();
                        }
                        catch (LorbeRelCoreException e)
                        {
                            _log.Error("Failed to restart service", e);
                        }
                    }
                    break;
            }

            // ServiceHealthChecker itself publishes the status to the UI as ServiceRunningStatus.
            return Task.CompletedTask;
        }

        private void HookEventVpnServiceConnected()
        {
            // This is an async lambda on an event, so each raise resolves the window manager and a
            // P2P modal view model and shows the modal. An exception after the await is not
            // returned to the raiser.
            Resolve<P2PTrafficStatusObserver>().P2PTrafficRerouted += async (_, _) =>
            {
                // The in-app alert is always shown; the current tray icon view model has no tray
                // notification of its own.
                await Resolve<Caliburn.Micro.IWindowManager>()
                    .ShowDialogAsync(Resolve<LorbeRel.Application.Core.ViewModels.P2P.P2PModalViewModel>());
            };
        }

        /// <summary>
        /// Both Onboarding and UserDataSynchronizer forward their UserChanged events to the same
        /// sink, so every subscriber hears about user changes from either source.
        /// </summary>
        private async Task HookEventsForNotifyingUserChangedSubscribers()
        {
            var userChangedEventsSink = Resolve<UserChangedEventsSink>();
            Resolve<Onboarding>().UserChanged += async (s, e) => await userChangedEventsSink.NotifyAllAsync(e.User);
            Resolve<UserDataSynchronizer>().UserChanged += async (s, e) => await userChangedEventsSink.NotifyAllAsync(e.User);
        }

        private void HookEventsForRecents()
        {
            var eventFacade = Resolve<IEventFacade>();
            var messagingBus = Resolve<IMessagingBus>();

            // A protocol change raises UpdateServersEvent on the messaging bus and awaits it
            // inside the handler.
            eventFacade.Subscribe<ConnectionProtocolChanged>(async (e, ct) =>
            {
                await messagingBus.RaiseEvent(new UpdateServersEvent());
            }, synchronizationContext: null);

            // RecentsManager publishes RecentsUpdated on every change; the tray and side-panel
            // recents handle it themselves, and the jump list is rebuilt here.
            eventFacade.Subscribe<RecentsUpdated>(async (e, ct) =>
            {
                // The jump list manager is resolved on each event, and the recents list is rebuilt
                // from the event's Recents.
                await Resolve<IJumpListManager>().RebuildRecents(e.Recents);
            }, synchronizationContext: null);
        }

        /// <summary>
        /// All exceptions are caught and sent to crash reporting, so a failure here never stops
        /// OnStartup.
        /// </summary>
        private async Task SetupInitialServiceSettings()
        {
            try
            {
                await Resolve<IServiceSettingsManager>()
                    .ApplyStoredSettings();
            }
            catch (Exception e)
            {
                await Resolve<ICrashReporting>().SendException(e);
            }
        }
    }
}
