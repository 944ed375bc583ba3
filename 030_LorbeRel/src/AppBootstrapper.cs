using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Autofac;
using System;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Configuration;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Launch;
using LorbeRel.Startup.Executors.Shutdown;
using LorbeRel.Views.Launch;

namespace LorbeRel
{
    public class AppBootstrapper : BaseAppBootstrapper
    {
        private readonly ApplicationProxy _applicationProxy;

        /// <summary>
        /// Raised by RestartApp, the restart the group asks its bootstrapper for (its settings
        /// repository does after restoring a corrupted settings file).
        /// </summary>
        private event EventHandler ApplicationRestartRequested;

        public AppBootstrapper(ApplicationProxy applicationProxy)
        {
            _applicationProxy = applicationProxy;
        }

        /// <summary>
        /// Runs the base handling first, then passes the same arguments to
        /// ExternalArgsInitializeStrategy. App.InvokeRunningInstance also calls this with arguments
        /// forwarded from a later launch.
        /// </summary>
        public override async Task InitializeByArgs(string[] args)
        {
            await base.InitializeByArgs(args);
            await Resolve<ExternalArgsInitializeStrategy>().Execute(args);
        }

        protected override void ConfigureContainer(ContainerBuilder builder)
        {
            // Autofac uses the last registration of a service as its default, so the order of
            // these modules and the base call decides which registration wins.
            builder.RegisterModule<AppServicesModule>();
            builder.RegisterModule<AppModule>();
            base.ConfigureContainer(builder);
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            base.OnStartup(sender, e);
            LoadSettings();
            HookEvents();
            // Listening starts only after settings are loaded and handlers are hooked, so
            // forwarded launches reach a set-up app.
            _applicationProxy.ListenForInvoke((App)Application);
        }

        protected override void RestartApp() => ApplicationRestartRequested?.Invoke(this, EventArgs.Empty);

        private void HookEvents()
        {
            void HookAppShutdownRequestsListening()
            {
                // The current tray controls quit through ILifeCycleManager.ShutdownApp, which raises
                // this event; they have no ShutdownAppRequested event of their own. Updates
                // go through the update service (UpdaterModule), whose restarts also come through
                // ILifeCycleManager, so the older in-app ApplicationUpdateManager is not hooked.
                Resolve<Core.Interfaces.Application.ILifeCycleManager>().ApplicationShutdownRequested += (s, e) =>
                {
                    _applicationProxy.Dispose();
                    ShutdownApp();
                };
            }

            HookAppShutdownRequestsListening();
        }

        private void LoadSettings()
        {
            // Subscribed before Load so that a restart request raised while loading is still
            // handled.
            ApplicationRestartRequested += (s, e) =>
            {
                // The proxy is released before the new process starts so the new process can take
                // over as the running instance.
                _applicationProxy.Dispose();
                Process.Start(System.Windows.Application.ResourceAssembly.Location);
                ShutdownApp();
            };

            Resolve<ISettingsRepository>().Load();
        }

        /// <summary>
        /// The shutdown steps (IBeforeShutdown) and Shutdown run only after the disconnect completes.
        /// If DisconnectMqtt throws, neither is reached.
        /// </summary>
        private async void ShutdownApp()
        {
            await Resolve<INotificationCenterClient>().DisconnectMqtt();
            await Resolve<BeforeShutdownExecutor>().Execute();
            Application.Shutdown();
        }
    }
}
