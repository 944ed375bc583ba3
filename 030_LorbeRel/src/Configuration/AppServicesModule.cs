/*
 * Registers application-wide services, all as singletons. The jump list manager and the two
 * notification-interaction listeners are auto-activated, so they are created when the container is
 * built rather than on first request.
 */
using System.Windows.Shell;
using Autofac;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Launch;
using LorbeRel.Views.Settings.AdvancedSettings;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Application.Services.ToastNotifications.NotificationListeners;
using LorbeRel.Views.Shell;
using LorbeRel.Views.ToastNotifications;
using ConnectionErrors = LorbeRel.Application.Handlers.ConnectionErrors;

namespace LorbeRel.Configuration
{
    public class AppServicesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // The same instance answers requests both for IBrowser and for the concrete type.
            builder.RegisterType<FaultHandlingDefaultBrowser>()
                .As<IBrowser>()
                .AsSelf()
                .SingleInstance();

            builder.RegisterType<ErrorsObserver>()
                .SingleInstance();

            // Singleton, so every consumer shares one bus and aggregator pair and sees the same
            // subscribers.
            builder.RegisterType<Application.EventFacade>()
                .As<IEventFacade>()
                .SingleInstance();

            // Points at Diagnostics.exe in the application's base directory.
            builder.RegisterType<DiagnosticsLauncher>()
                .As<IDiagnosticsLauncher>()
                .WithParameter("diagnosticsToolPath", System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Diagnostics.exe"))
                .SingleInstance();
            builder.Register(
                    c =>
                    {
                        // Creates the jump list, attaches it to the current WPF application, and
                        // wraps it with default tasks that point at the entry assembly.
                        var jumpList = new JumpList { ShowRecentCategory = true };

                        JumpList.SetJumpList(System.Windows.Application.Current, jumpList);
                        return JumpListManager.CreateWithDefaultTasks(
                            jumpList,
                            Shared.AssemblyExtensions.EntryAssemblyLocation(),
                            c.Resolve<IDispatcher>());
                    })
                .As<IJumpListManager>()
                .AutoActivate()
                .SingleInstance();

            builder.RegisterType<StartupArgsParser>()
                .SingleInstance();

            builder.RegisterType<Application.Core.Services.Shell.Onboarding>()
                .SingleInstance();

            builder.RegisterType<ConnectionErrors>()
                .SingleInstance();

            // The text ConnectionErrors shows for a VPN manager error.
            builder.RegisterType<BrareVan.LorbeRel.Vpn.Helpers.OpenVpnErrorFormatter>()
                .As<BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IOpenVpnErrorFormatter>()
                .SingleInstance();

            // Both listeners share the IListenNotificationInteracted service; resolving a
            // collection gives both, while a single resolution gives the one registered last.
            builder.RegisterType<ListenNotificationOpenUrl>()
                .As<IListenNotificationInteracted>()
                .AutoActivate()
                .SingleInstance();

            builder.RegisterType<ListenNotificationPublishMessage>()
                .As<IListenNotificationInteracted>()
                .AutoActivate()
                .SingleInstance();
        }
    }
}
