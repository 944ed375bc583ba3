// Stand-in for Caliburn.Micro's WPF part (not served on NuGet): only the members the tree calls.
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Starts a Caliburn.Micro application: dispatcher hooks for Core, the container behind IoC,
    /// the assemblies views are searched in, and the Application's startup, exit and
    /// unhandled-exception events routed to the virtual handlers.
    /// </summary>
    public abstract class BootstrapperBase
    {
        private readonly bool _useApplication;
        private bool _isInitialized;

        protected BootstrapperBase(bool useApplication = true)
        {
            _useApplication = useApplication;
        }

        protected Application Application { get; set; } = null!;

        public void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            PlatformProvider.Current = new XamlPlatformProvider();
            TypeNames.Assemblies.AddRange(SelectAssemblies().Where(a => !TypeNames.Assemblies.Contains(a)));

            if (_useApplication)
            {
                Application = Application.Current;
                Application.Startup += OnStartup;
                Application.DispatcherUnhandledException += OnUnhandledException;
                Application.Exit += OnExit;
            }

            Configure();
            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;
        }

        protected virtual void Configure()
        {
        }

        protected virtual IEnumerable<Assembly> SelectAssemblies() =>
            new[] { Assembly.GetEntryAssembly() }.Where(a => a != null)!;

        protected virtual object GetInstance(Type service, string? key) => Activator.CreateInstance(service)!;

        protected virtual IEnumerable<object> GetAllInstances(Type service) => new[] { Activator.CreateInstance(service)! };

        protected virtual void BuildUp(object instance)
        {
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnExit(object sender, EventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Takes the view model from the container and shows it as the root window.
        /// </summary>
        protected async Task DisplayRootViewFor(Type viewModelType, IDictionary<string, object>? settings = null)
        {
            var windowManager = IoC.Get<IWindowManager>();
            await windowManager.ShowWindowAsync(IoC.GetInstance(viewModelType, null), null, settings);
        }

        protected Task DisplayRootViewFor<TViewModel>(IDictionary<string, object>? settings = null) =>
            DisplayRootViewFor(typeof(TViewModel), settings);
    }
}
