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
using LorbeRel.Application.Core.Services.RecentsServers;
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
using UnhandledExceptionArgs = LorbeRel.Core.Contracts.Models.Startup.UnhandledExceptionArgs;
using ToastArgsInitializeStrategy = LorbeRel.Application.Services.ToastNotifications.ToastArgsInitializeStrategy;
using TrayIconViewModel = LorbeRel.Application.ViewModels.Tray.TrayIconViewModel;
using RecentsViewModel = LorbeRel.Application.ViewModels.Tray.RecentsViewModel;
using SidePanelServersViewModel = LorbeRel.Application.ViewModels.SidePanel.SidePanelServersViewModel;

namespace LorbeRel.Configuration
{
    /// <summary>
    /// Base bootstrapper: registers the container modules and runs the ordered startup sequence,
    /// then wires app-wide events.
    /// </summary>
    public abstract class BaseAppBootstrapper : AutofacBootstrapper
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        protected BaseAppBootstrapper()
        {
        }

        protected abstract void RestartApp();

        public virtual async Task InitializeByArgs(string[] args)
        {
            await Resolve<ToastArgsInitializeStrategy>().Execute(args.FirstOrDefault());
        }

        protected override void ConfigureContainer(ContainerBuilder builder)
        {
            // RestartApp is handed to the infrastructure module so code resolved from the
            // container can request a restart that subclasses implement.
            builder.RegisterModule(new InfrastructureModule());
            builder.RegisterModule(new FeatureConfigModule());
            builder.RegisterModule(new GrpcClientModule());
            builder.RegisterModule(new CoreModule());
            builder.RegisterModule(new CommandModule());
            builder.RegisterModule(new UIModule());
            builder.RegisterModule(new ConfigurableServicesModule());
            builder.RegisterModule(new AutoMapperModule());
            builder.RegisterModule(new UpdaterModule());
            builder.RegisterModule(new Startup.StartupModule());
        }

        /// <summary>
        /// async void: an exception thrown after the first await is not observed by a caller. It
        /// reaches the dispatcher and domain handlers registered on the next line. That is why
        /// those handlers are installed before any await.
        /// </summary>
        protected override async void OnStartup(object sender, StartupEventArgs e)
        {
            RegisterUnhandledExceptionReporting();

            await Resolve<BeforeInitExecutor>().Execute();
            await Resolve<BeforeStartupExecutor>().Execute();

            // Init services start here but are awaited only after events are hooked, so their
            // startup overlaps with the wiring below. CancellationToken.None means they cannot be
            // cancelled from here.
            var initServices = Task.WhenAll(Resolve<IEnumerable<IRequireInitAfterCreate>>().Select(x => x.Start(CancellationToken.None)));

            RegisterNotificationActivator();

            // OR-ing keeps any protocols already enabled and adds TLS 1.2 and 1.3, rather than
            // replacing the set.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

            // Captured on the UI thread, before any await that could move execution elsewhere, so
            // service callbacks can be posted back to the UI context.
            Resolve<IVpnServiceRemote>().AttachSynchronizationContext(SynchronizationContext.Current);
            Resolve<IMeshnetServiceClient>().AttachSynchronizationContext(SynchronizationContext.Current);

            await HookEvents();

            // Init services must finish before the server cache is read and the shell is shown.
            await initServices;

            // The server cache is filled from the file before the root view is displayed, so the
            // shell opens with servers already loaded.
            await PopulateServersCacheFromFile();

            await Resolve<BeforeDisplayRootViewExecutor>().Execute();

            await DisplayRootViewFor<ShellViewModel>();

            await Resolve<AppStartStrategy>().Execute();

            await SetupInitialServiceSettings();

            await InitializeByArgs(e.Args);

            Resolve<AfterStartupExecutor>().Execute();
        }

        private async Task PopulateServersCacheFromFile()
        {
            // The file-backed source is built here with null as its first argument, used only to
            // read servers once.
            var serversFromFile = await new FileBackedServers(null, Resolve<IServersFile>(), Resolve<IMessagingBus>()).ReadServers();
            var cacheAbleServers = Resolve<CachedServers>();
            var vpnServersResolved = Resolve<VpnServers>();
            var servers = serversFromFile.Select(server => vpnServersResolved.Map(server)).ToArray();
            // Runs on the mapped array before it replaces the cache contents.
            VpnServers.CompactDescriptionMemory(servers);
            await cacheAbleServers.OverrideCacheAsync(servers);
        }

        private async Task HookEvents()
        {
            Resolve<ErrorsObserver>().Start();
            // Resolved only so the instance is created. Nothing is called on it here;
            // HookEventGeneral resolves it again to use it.
            Resolve<ExpiredMembershipObserver>();
            HookEventGeneral();
            HookEventVpnConnectionIpResolving();
            HookEventVpnServiceConnected();
            await HookEventsForNotifyingUserChangedSubscribers();
            HookEventServiceHealthChecker();
            HookEventsForRecents();
            Resolve<ConnectionErrors>().Observe();
        }

        private void RegisterUnhandledExceptionReporting()
        {
            var unhandledExceptionProcessor = Resolve<UnhandledExceptionProcessor>();

            // Detaches the bare reporter from exception listening, so the three handlers below are
            // the ones reporting unhandled exceptions.
            ResolveWithoutLifeTimeScope<IBareBugsnagReporter>().DetachFromListeningExceptions();

            Application.DispatcherUnhandledException +=
                (_, e) => { unhandledExceptionProcessor.Process(new UnhandledExceptionArgs(e.Exception, false, "DispatcherUnhandledException")); };
            TaskScheduler.UnobservedTaskException +=
                (_, e) => { unhandledExceptionProcessor.Process(new UnhandledExceptionArgs(e.Exception, true, nameof(TaskScheduler.UnobservedTaskException))); };
            AppDomain.CurrentDomain.UnhandledException +=
                (_, e) => { unhandledExceptionProcessor.Process(new UnhandledExceptionArgs(e.ExceptionObject as Exception, false, "UnhandledDomainException")); };
        }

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

            var connection = Resolve<IVpnConnection>();
            connection.StatusChanged += (s, e) =>
            {
                tray.ShowVpnStatus(e.ServerDescription, e.State);
                trayIconViewModel.ShowVpnStatus(e.ServerDescription.Name, e.State);
            };
            // A separate async handler, so an await here cannot delay the tray updates in the
            // first handler.
            connection.StatusChanged += async (s, e) =>
            {
                await expiredMembershipObserver.UpdateVpnState(e.State);

                p2pTrafficStatusObserver.UpdateVpnState(e.State);

                // ISP details are refreshed only when the tunnel settles as connected or disabled,
                // since those are the states where the external IP has changed.
                if (e.State is VpnState.Connected or VpnState.Disabled)
                {
                    await ispInformationProvider.UpdateIspInformation();
                }
            };

            var uiVpnConnection = Resolve<IUiVpnConnection>();
            var appSettings = Resolve<IAppSettingsManager>();
            uiVpnConnection.StateChanged += (s, e) =>
            {
                if (e.State.HasServerValue())
                {
                    jumplistManager.UpdateServerStates(e.State.ServerDescription.Name, e.State.State);
                }

                if (e.State.HasGroupValue())
                {
                    jumplistManager.UpdateGroupStates(e.State.Group, e.State.State);
                }

                // Multi-hop and single-hop connections are never stored as recents.
                if (e.State.State == VpnState.Connected &&
                    e.State.ConnectionType is not (
                     UiConnectionType.MultiHop or
                     UiConnectionType.SingleHop))
                {
                    // Branch order matters. Quick connect, or a snooze resume whose preference was
                    // not valid, wins over any group. P2P and group-less connections fall through
                    // to country or server.
                    if (e.State.ConnectionType == UiConnectionType.QuickConnect ||
                        appSettings.Get().ConnectAfterSnoozeFlag && !appSettings.Get().WasSnoozeResumePreferenceValid)
                    {
                        new RecentQuickConnect(appSettings).Save();
                    }
                    else if (e.State.ConnectionType == UiConnectionType.Group)
                    {
                        new RecentGroupCountry(appSettings, e.State.Group).Save();
                    }
                    else if (e.State.ConnectionType != UiConnectionType.P2p && e.State.Group is not null)
                    {
                        new RecentGroup(appSettings, e.State.Group).Save();
                    }
                    else if (e.State.ConnectionType == UiConnectionType.Country)
                    {
                        appSettings.AddRecent(new StoredRecent(e.State.ServerDescription.Name, e.State.ServerDescription.Id, RecentType.Country));
                    }
                    else
                    {
                        appSettings.AddRecent(new StoredRecent(e.State.ServerDescription.Name, e.State.ServerDescription.Id, RecentType.Server));
                    }

                    // Reset after any recent is saved, so the snooze branch applies to at most one
                    // connection.
                    appSettings.Save(settings => settings.WasSnoozeResumePreferenceValid = true);
                    appSettings.Save(settings => settings.ConnectAfterSnoozeFlag = false);
                }
            };
        }

        private void HookEventVpnConnectionIpResolving()
        {
            var messagingBus = Resolve<IMessagingBus>();
            var ispInformationProvider = Resolve<IIspInformationProvider>();
            var connectionStatusViewModel = Resolve<VpnStatesStatusViewModel>();

            ispInformationProvider.ExternalIpResolved += (IpResolvedEventArgs e) =>
            {
                connectionStatusViewModel.UpdateIp(e.IpInsightsInformation);

                messagingBus.RaiseEvent(new IpChangedMessagingBusEvent(e.IpInsightsInformation));
            };

            ispInformationProvider.ExternalIpResolveFailed += () => { connectionStatusViewModel.UpdateIpFailed(); };
        }

        private void HookEventServiceHealthChecker()
        {
            Resolve<IServiceHealthChecker>()
                .ServiceStatusChanged += OnServiceStatusChanged;
        }

        /// <summary>
        /// Status is broadcast on the bus first. A stopped or errored service is then started or
        /// restarted only when silent start is available. A failure to start or restart is logged,
        /// and the UI message is still published.
        /// </summary>
        private void OnServiceStatusChanged(object sender, ServiceStatusChangedEventArgs eventArgs)
        {
            var messagingBus = Resolve<IMessagingBus>();
            var eventFacade = Resolve<IEventFacade>();
            var serviceController = Resolve<IServiceController>();
            var serviceStatus = eventArgs.Status;
            messagingBus.RaiseEvent(new ServiceStatusChangedMessagingBusEvent(serviceStatus));

            switch (serviceStatus)
            {
                case ServiceStatus.Stopped:
                    if (serviceController.SilentStartAvailable())
                    {
                        try
                        {
                            serviceController.StartService();
                        }
                        catch (LorbeRelCoreException e)
                        {
                            _log.Error("Failed to start service", e);
                        }
                    }
                    break;
                case ServiceStatus.Error:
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

            // Not awaited: the handler returns before the message is delivered on the UI thread.
            eventFacade.PublishOnUIThreadAsync(new ServiceRunningStatusMessage(serviceStatus));
        }

        private void HookEventVpnServiceConnected()
        {
            var tray = Resolve<TrayIconViewModel>();
            var shell = Resolve<ShellViewModel>();

            Resolve<P2PTrafficStatusObserver>().P2PTrafficRerouted += async (_, _) =>
            {
                // The tray notification is shown only when the shell is not in the foreground. The
                // in-app alert is always shown.
                if (!shell.IsInForeground)
                {
                    tray.ShowP2PNotification();
                }

                await shell.ShowP2PTrafficAlert();
            };
        }

        private async Task HookEventsForNotifyingUserChangedSubscribers()
        {
            var userChangedEventsSink = Resolve<UserChangedEventsSink>();
            // Both the onboarding and the synchronizer user changes fan out to the same sink,
            // whichever source reports the change.
            Resolve<Onboarding>().UserChanged += async (s, e) => await userChangedEventsSink.NotifyAllAsync(e.User);
            Resolve<UserDataSynchronizer>().UserChanged += async (s, e) => await userChangedEventsSink.NotifyAllAsync(e.User);
        }

        private void HookEventsForRecents()
        {
            var appSettings = Resolve<IAppSettingsManager>();
            var sidePanelViewModel = Resolve<SidePanelServersViewModel>();
            var trayRecents = Resolve<RecentsViewModel>();
            var messagingBus = Resolve<IMessagingBus>();

            appSettings.VpnProtocolChanged += async (s, e) =>
            {
                messagingBus.RaiseEvent(new UpdateServersEvent());
            };

            appSettings.RecentAdded += async (s, e) =>
            {
                // Recents are rebuilt from the container for every consumer on each change, not
                // shared. On add the jump list is updated, and on remove it is rebuilt.
                await trayRecents.OnServerGroupChanged(CoreModule.CreateRecents(Container));
                await sidePanelViewModel.OnServerGroupChanged(CoreModule.CreateRecents(Container));
                await Resolve<IJumpListManager>().OnServerGroupChanged(CoreModule.CreateRecents(Container));
            };
            appSettings.RecentRemoved += async (s, e) =>
            {
                await trayRecents.OnServerGroupChanged(CoreModule.CreateRecents(Container));
                await sidePanelViewModel.OnServerGroupChanged(CoreModule.CreateRecents(Container));
                await Resolve<IJumpListManager>().RebuildRecents(CoreModule.CreateRecents(Container));
            };
        }

        /// <summary>
        /// A failure to apply stored settings is reported as an error without failing startup, so
        /// argument handling and after-startup still run.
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
                Resolve<ICrashReporting>().SendException(e, wasScheduled: true, isErrorReport: true);
            }
        }
    }
}
