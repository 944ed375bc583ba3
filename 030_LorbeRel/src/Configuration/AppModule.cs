using Autofac;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Application.Dispatchers;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Launch;
using LorbeRel.Views.Header;
using LorbeRel.Views.Login;
using LorbeRel.Views.Loading;
using LorbeRel.Views.Map;
using LorbeRel.Views.PasswordChange;
using LorbeRel.Views.Payments;
using LorbeRel.Views.Settings;
using LorbeRel.Views.Shell;
using LorbeRel.Views.Tray;
using LorbeRel.Views.Updates;

namespace LorbeRel.Configuration
{
    public sealed class AppModule : Module
    {
        /// <summary>
        /// Filled in by Load; the resolver lambda reads it, so it must be set before the container
        /// is built.
        /// </summary>
        private StartupArgs _startupArgs;

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Parsed once per module load, before registration, because the UpdateUrlResolver
            // factory below closes over this field and reads it whenever that service is first
            // resolved.
            _startupArgs = new StartupArgsParser().Parse(System.Environment.GetCommandLineArgs());

            RegisterCore(builder);
            RegisterViews(builder);
            RegisterUiServices(builder);
        }

        private void RegisterCore(ContainerBuilder builder)
        {
            // One dispatcher wrapper for the whole app; every consumer shares the same instance.
            builder
                .RegisterType<UiDispatcher>()
                .As<IDispatcher>()
                .SingleInstance();

            builder.RegisterType<ExternalArgsInitializeStrategy>()
                .SingleInstance();

            // The post-window part of the start, run once by BaseAppBootstrapper.
            builder.RegisterType<AppStartStrategy>()
                .SingleInstance();

            builder.RegisterType<ConnectToServerCommand>()
                .SingleInstance();

            // The lambda captures the module instance, so the resolver gets the URL parsed in Load
            // rather than one parsed at resolve time.
            builder.Register(ctx => new UpdateUrlResolver(_startupArgs.UpdateUrl))
                .As<IUpdateUrlResolver>()
                .SingleInstance();

            builder.Register(ctx => new StartupArgumentsAccessor(_startupArgs, System.Environment.GetCommandLineArgs()))
                .As<LorbeRel.Core.Contracts.Interfaces.Startup.IStartupArgumentsAccessor>()
                .SingleInstance();
        }

        private static void RegisterViews(ContainerBuilder builder)
        {
            void RegisterTray()
            {
                builder
                    .RegisterType<TrayIconView>()
                    .SingleInstance();

                builder
                    .RegisterType<TrayPopupView>()
                    .SingleInstance();

                builder.RegisterType<LorbeRel.Application.ViewModels.Tray.TrayPopupAppControlsViewModel>()
                    .SingleInstance();

                builder.RegisterType<TraySubHeaderBarView>()
                    .SingleInstance();
            }

            void RegisterAuthViews()
            {
                builder.RegisterType<LoadingView>()
                    .SingleInstance();

                builder
                    .RegisterType<LoginView>()
                    .SingleInstance();
            }

            void RegisterEmbeddedPaymentsViews()
            {
                builder.RegisterType<EmbeddedCheckoutFlowView>()
                    .SingleInstance();

                builder.RegisterType<EmbeddedCheckoutView>()
                    .SingleInstance();

                builder.RegisterType<EmbeddedPaymentSuccessView>()
                    .SingleInstance();

                builder.RegisterType<EmbeddedPaymentFailureView>()
                    .SingleInstance();
            }

            void RegisterWindowsViews()
            {
                // ShellView is not a single instance, so every resolved shell gets its own
                // placement tracking; the tracker itself is a singleton, so all shells report to
                // one tracker.
                builder.RegisterType<ShellView>()
                    .OnActivated(s => s.Context.Resolve<WindowPlacementTracker>().StartTracking(s.Instance));

                // Modal and popup views have no lifetime set, so each resolve yields a fresh
                // window, which matters because a closed WPF window cannot be shown again.
                builder.RegisterType<Views.Settings.KillSwitch.AppSelectView>();
                builder.RegisterType<Views.P2P.P2PModalView>();
                builder.RegisterType<Views.CyberSec.CyberSecModalView>();
                builder.RegisterType<Views.CyberSec.CyberSecReconnectView>();
                builder.RegisterType<Views.Expiration.ExpiredMembershipView>();
                builder.RegisterType<Views.ToastNotifications.NotificationPopupView>();
                builder.RegisterType<UpdateModalView>();
                builder.RegisterType<Views.ServerUnavailable.ReconnectModalView>();
            }

            void RegisterHeaderViews()
            {
                builder.RegisterType<HeaderBarView>()
                    .SingleInstance();

                builder.RegisterType<ConnectButtonView>()
                    .SingleInstance();

                builder.RegisterType<Views.Search.SearchBarView>()
                    .SingleInstance();
            }

            void RegisterPasswordChangeViews()
            {
                // The password change views are created anew on each resolve, so the workflow
                // starts from a clean state every time.
                builder.RegisterType<PasswordChangeWorkflowConductorView>();
                builder.RegisterType<UpdatePasswordView>();
                builder.RegisterType<PasswordResetLinkSentView>();
            }

            builder.RegisterType<MapContainerView>()
                .SingleInstance();

            builder.RegisterType<SettingsTabView>()
                .SingleInstance();

            builder.RegisterType<MyAccountView>()
                .SingleInstance();

            builder.RegisterType<SettingsContainerView>()
                .SingleInstance();

            builder.RegisterType<SettingsView>()
                .SingleInstance();

            builder.RegisterType<Views.Expiration.ExpiredMembershipTrayNotificationView>()
                .SingleInstance();

            builder.RegisterType<Views.ServerUnavailable.ReconnectTrayView>()
                .SingleInstance();

            // Registration order does not affect resolution here, since these are distinct
            // concrete types.
            RegisterWindowsViews();
            RegisterAuthViews();
            RegisterEmbeddedPaymentsViews();
            RegisterHeaderViews();
            RegisterTray();
            RegisterPasswordChangeViews();
        }

        private static void RegisterUiServices(ContainerBuilder builder)
        {
            // A new failure window is created for each use, because closed windows cannot be
            // reopened.
            builder.RegisterType<ObteMex.Windows.BrowserOpenFailureWindow>()
                .InstancePerDependency();

            builder.RegisterType<MessageBoxService>()
                .As<Core.Interfaces.Application.IMessageBoxService>()
                .SingleInstance();

            builder.RegisterType<ShellWindowController>()
                .As<BrareVan.LorbeRel.Shell.Abstractions.IShellWindowController>()
                .SingleInstance();

            builder.RegisterType<FileDialogService>()
                .As<Core.Interfaces.Application.IFileDialogService>();

            // One AppWindowManager serves both the Caliburn.Micro interface and the app's own
            // interface, so both resolve to the same object.
            builder.RegisterType<AppWindowManager>()
                .As(typeof(Caliburn.Micro.IWindowManager))
                .As<Core.Interfaces.Application.IAppWindowManager>()
                .SingleInstance();

            builder.RegisterType<WindowPlacementTracker>()
                .SingleInstance();

            builder.RegisterType<Core.Extensions.AlphanumericServerNameComparer>().SingleInstance();

            builder.RegisterType<Application.Core.Services.Shell.NavigationHistory>()
                .SingleInstance();

            // Dropped: no part declares IFilteredConnectable and nothing resolves it; 067's FilteredServers is kept out of the group.
            //builder.RegisterType<Application.Core.Services.Servers.FilteredServers>()
            //    .As<Core.Interfaces.Servers.IFilteredConnectable>()
            //    .SingleInstance();

            builder.RegisterType<Application.Core.Services.UiStates.UiVpnConnection>()
                .As<Core.Interfaces.UiStates.IUiVpnConnection>()
                .SingleInstance();
            builder.RegisterType<Application.Core.Services.Connection.ConnectionAnalyticService>()
                .As<Core.Interfaces.Connection.IConnectionAnalyticService>()
                .SingleInstance();

            builder.RegisterType<Views.ToastNotifications.DesktopNotificationHelper>()
                .As<Core.Interfaces.NotificationCenter.IDesktopNotificationHelper>()
                .SingleInstance();

            builder.RegisterType<Application.Core.Services.ToastNotifications.NotificationInteractedEventsSink>().SingleInstance();

            // The factory runs on every resolve, because no lifetime is set, and each resulting
            // manager creates its own ToastNotifier lazily. The application id string must match
            // the id that toasts are shown and queried under.
            builder.Register<Application.ActionCenterNotificationManager>(
                    ctx => new Application.ActionCenterNotificationManager(
                        "Melranex.LorbeRel",
                        Shared.AssemblyExtensions.EntryAssemblyDirectory() + @"\Resources\toast.ico",
                        ctx.Resolve<IDispatcher>(),
                        ctx.Resolve<Application.Core.Services.ToastNotifications.NotificationInteractedEventsSink>(),
                        "LorbeRel.Notification",
                        ctx.Resolve<IEventFacade>()))
                .As<Core.Interfaces.ToastNotifications.IActionCenterNotificationManager>();
        }
    }
}
