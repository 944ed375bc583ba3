/*
 * Starts the WPF application from a custom Main. Main blocks on Run, which asks
 * ApplicationProxy.CreateOrInvoke whether this process should start. If it should, Run sets up
 * profiling, restart registration, logging, the assemblies cache and view mapping, then builds App
 * and AppBootstrapper and runs the message loop; otherwise it sets exit code 2. The static
 * _bootstrapper is shared with InvokeRunningInstance, which forwards arguments only once Run has
 * created it.
 */
using System;
using System.IO;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows;
using LorbeRel.Application;
using LorbeRel.Logging.NLog;
using LorbeRel.Views.Launch;

namespace LorbeRel
{
    public partial class App
    {
        private const string AppId = "{9BD2DD61-2465-4586-A9B1-4902194BC8B4}";

        private static AppBootstrapper? _bootstrapper;

        [STAThread]
        public static void Main(string[] args)
        {
            if (Win32ConsoleInfoOutput.ConsoleWindowNotInvoked(args))
            {
                // GetAwaiter().GetResult() keeps Main synchronous on the STA thread and rethrows
                // an exception from Run unwrapped, not as an AggregateException.
                Run(args).GetAwaiter().GetResult();
            }
        }

        public async Task InvokeRunningInstance(string[] args)
        {
            if (_bootstrapper is not null)
            {
                await _bootstrapper.InitializeByArgs(args);
            }
        }

        private static async Task Run(string[] args)
        {
            using var applicationProxy = new ApplicationProxy();
            // A false result skips all of the startup below and ends with exit code 2.
            if (await applicationProxy.CreateOrInvoke(AppId, args))
            {
                CreateProfileOptimization();
                Win32ApplicationRestart.RegisterApplicationForRestart();
                // NLog expands ${shortdate}, so there is one log file per day under
                // LocalApplicationData\LorbeRel\logs.
                LorbeRelLogConfiguration.Configure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel", "logs/app-${shortdate}.nwl"));
                LorbeRelLogConfiguration.RegisterAppDomainUnhandledExceptionLogging();
                // The modules and services read the app's version and folder from this cache.
                Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(App).Assembly, Environment.ProcessPath);
                ConfigureViewLocator();
                var app = new App();
                ApplicationEventsLogger.RegisterApplicationsEventsLogging(app);
                app.InitializeComponent();

                // The bootstrapper gets the proxy so it can listen for invocations once started
                // and dispose the proxy before shutdown or restart.
                _bootstrapper = new AppBootstrapper(applicationProxy);
                _bootstrapper.Initialize();
                // Blocks until the application shuts down; the using declaration then disposes the
                // proxy.
                app.Run();
            }
            else
            {
                Environment.ExitCode = 2;
            }
        }

        private static void ConfigureViewLocator()
        {
            // For example, LorbeRel.Application.Core.ViewModels.Login.LoginViewModel resolves to
            // LorbeRel.Views.Login.LoginView, and the current generation's
            // LorbeRel.Application.ViewModels.Shell.ShellViewModel to LorbeRel.Views.Shell.ShellView.
            var mapping = new Caliburn.Micro.TypeMappingConfiguration
            {
                DefaultSubNamespaceForViews = "LorbeRel.Views",
                DefaultSubNamespaceForViewModels = "LorbeRel.Application.Core.ViewModels",
            };
            Caliburn.Micro.ViewLocator.ConfigureTypeMappings(mapping);
            Caliburn.Micro.ViewModelLocator.ConfigureTypeMappings(mapping);
            // Adds the second view-model namespace in both directions, so types under
            // LorbeRel.Application.Core.ViewModels and LorbeRel.Application.ViewModels both
            // resolve against LorbeRel.Views.
            Caliburn.Micro.ViewLocator.AddSubNamespaceMapping("LorbeRel.Application.ViewModels", "LorbeRel.Views");
            Caliburn.Micro.ViewModelLocator.AddSubNamespaceMapping("LorbeRel.Views", "LorbeRel.Application.ViewModels");
        }

        private static void CreateProfileOptimization()
        {
            // Creates the profiling optimization file and specifies the location where the file is stored.
            // This helps minimize deployment working set making it start up faster.
            try
            {
                var profileOptimizationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel", "ProfileOptimization");
                // If creating this folder or starting the profile fails with an access or IO
                // error, the handlers below catch it and startup goes on without a profile.
                Directory.CreateDirectory(profileOptimizationPath);
                ProfileOptimization.SetProfileRoot(profileOptimizationPath);
                ProfileOptimization.StartProfile("Startup.profile");
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }

        public App()
        {
        }
    }
}
