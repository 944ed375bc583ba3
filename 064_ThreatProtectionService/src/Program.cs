using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using ThreatProtectionService.Api;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Infrastructure.Logging;
using Melranex.Common.Classes;
using Melranex.Common.Interfaces;
using Melranex.Common.Remoting;
using Melranex.Communication.Ipc.Annotations.Utilities;
using NLog;

namespace ThreatProtectionService;

/// <summary>
///     Main program definition.
/// </summary>
internal static class Program
{
    /// <summary>
    ///     Main program execution method.
    /// </summary>
    private static void Main(string[] args)
    {
        var _ = new ThreatProtectionServiceApp();
        _.Main(args);
    }
}

public class Service
{
    private readonly ILogger _logger;
    private readonly IEnumerable<ThreatProtectionService.Core.Interfaces.IThreatProtectionService> _threatProtectionServices;
    private readonly ThreatProtectionService.Core.Interfaces.CrashReporting.ICrashReporting _crashReporting;
    private readonly IIpcRouteLogger _ipcRouteLogger;
    private readonly Melranex.Communication.Ipc.Discovery.IPipeDiscovery _pipeDiscovery;
    private readonly Melranex.Communication.Ipc.Discovery.PipeCaller<ThreatProtection.Contracts.Ipc.IFileProtectionEventsIpc> _client;
    private readonly ThreatProtectionService.Core.Interfaces.FileMonitor.IFileProtectionEventsStore _fileProtectionEvents;
    private readonly System.Threading.CancellationTokenSource _stopping = new();

    public Service(ILogger logger, IEnumerable<ThreatProtectionService.Core.Interfaces.IThreatProtectionService> threatProtectionServices,
                  ThreatProtectionService.Core.Interfaces.CrashReporting.ICrashReporting crashReporting, IIpcRouteLogger ipcRouteLogger,
                  Melranex.Communication.Ipc.Discovery.IPipeDiscovery pipeDiscovery,
                  Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter router,
                  ThreatProtectionService.Core.Interfaces.FileMonitor.IFileProtectionEventsStore fileProtectionEvents)
    {
        _fileProtectionEvents = fileProtectionEvents;
        _logger = logger;
        _threatProtectionServices = threatProtectionServices;
        _crashReporting = crashReporting;
        _ipcRouteLogger = ipcRouteLogger;
        _pipeDiscovery = pipeDiscovery;

        _client = _pipeDiscovery.GetCaller<ThreatProtection.Contracts.Ipc.IFileProtectionEventsIpc>();
        new System.Threading.Thread(SendFileProtectionEvents) { IsBackground = true, Name = "FileProtectionEvents" }.Start();
    }

    private Task OnPipeRemoved(string pipename, string capability)
    {
        // A removed pipe triggers a stop only when the caller's own channel is gone. Losing some
        // other pipe is ignored while this client stays connected.
        if (!_client.ChannelExists)
        {
            OnStop("OnPipeRemoved");
        }
        return Task.CompletedTask;
    }

    public void Run()
    {
        try
        {
            SetupUnhandledExceptionLogging();
            OnStart();

            // Runs after startup. Closing the console invokes the callback, which stops every
            // feature service.
            ThreatProtectionService.Infrastructure.Windows.Win32ConsoleExitWaiter.CreateConsoleWindowWithExitCallBack(() =>
            {
                OnStop("Run");
            });
        }
        catch (Exception e)
        {
            _logger.Error(e);
            // The null-conditional call means a missing crash reporter still lets the startup
            // error be logged.
            _crashReporting?.SendException(e);
        }
    }

    public void Stop()
    {
        OnStop("Stop");
    }

    private void OnStart()
    {
        var processBitText = Environment.Is64BitProcess ? "64" : "32";

        _ipcRouteLogger.Setup();

        // Discovery is set up first and the removal handler attached right after. A pipe removed
        // between these two steps is not seen by OnPipeRemoved.
        _pipeDiscovery.InitialSetup().SafeIgnore(false);
        _pipeDiscovery.OnPipeRemoved += OnPipeRemoved;

        _logger.Info($"Threat Protection service started [{GetAppVersion()}]. Running as [{processBitText} bit] process");
        Console.WriteLine("Press any key to exit...");
    }

    /// <summary>
    /// Sends each file activity event of file protection to the app (every pipe that serves IFileProtectionEventsIpc),
    /// on its own thread: it waits for the next event.
    /// </summary>
    private void SendFileProtectionEvents()
    {
        try
        {
            foreach (var fileEvent in _fileProtectionEvents.ListenEvents(_stopping.Token))
            {
                var dto = new ThreatProtection.Contracts.Ipc.Models.FileActivityEventDto { FileActivityType = fileEvent.FileActivityType, Name = fileEvent.Name };
                _client.InvokeAll(app => app.Send(dto)).GetAwaiter().GetResult();
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    /// <summary>
    /// Can be reached from several paths (console exit, pipe removal, Terminate). Nothing here
    /// prevents a second run, so each feature's Stop may be called more than once.
    /// </summary>
    private void OnStop(string from)
    {
        _logger.Info($"Threat Protection Service OnStop started from: {from}");
        _stopping.Cancel();
        Console.WriteLine("Stopping Threat Protection...");
        // Each service is stopped in its own try/catch, so one failure does not keep the rest from
        // stopping.
        foreach (var threatProtectionService in _threatProtectionServices)
        {
            StopFeatureService(threatProtectionService);
        }
        Console.WriteLine("Stopping gRPC...");
        _logger.Info($"Threat Protection service stopping from: {from}");
    }

    private void StopFeatureService(ThreatProtectionService.Core.Interfaces.IThreatProtectionService featureService)
    {
        try
        {
            featureService.Stop();
        }
        catch (Exception e)
        {
            var serviceName = featureService.GetType().Name;
            _logger.Error(e, "Stopping Threat Protection feature service failed. Service name: {serviceName}", serviceName);
            // Unlike Run, this calls crash reporting without a null check, so a null crash
            // reporter would throw out of the catch and halt the loop.
            _crashReporting.SendException(new ThreatProtectionService.Infrastructure.FailedToStopFeatureServiceException(
                "Failed to stop feature service, serviceName: " + serviceName, e));
        }
    }

    private string GetAppVersion()
    {
        var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Liberation.Configuration.SandboxAssembliesCache.EntryAssemblyLocation());
        return fileVersion.ProductVersion ?? fileVersion.FileVersion;
    }

    private void SetupUnhandledExceptionLogging()
    {
        TaskScheduler.UnobservedTaskException += (s, e) => 
        {
            Trace("UnobservedTaskException", e.Exception);
        };
        AppDomain.CurrentDomain.UnhandledException += (s, e) => 
        {
            // ExceptionObject need not be an Exception; in that case null is logged and the
            // original object is lost.
            Trace("UnhandledDomainException", e.ExceptionObject as Exception);
        };
    }

    private void Trace(string source, Exception ex)
    {
        _logger.Error(ex, source);
    }
}

/// <summary>
///  Main service application definition.
/// </summary>
public class ThreatProtectionServiceApp : SingletonMarshalByRefObject, IApplication
{
    private Service _service;

    /// <summary>
    ///     Service application name.
    /// </summary>
    public string AppName { get; }

    /// <summary>
    ///     <see cref="ThreatProtectionServiceApp" /> constructor.
    /// </summary>
    public ThreatProtectionServiceApp()
    {
        AppName = "dravirel-threatprotection-service-app";
        InitializeCLR();
    }

    /// <summary>
    ///     Main program execution method.
    /// </summary>
    public int Main(string[] args)
    {
        LogConfiguration.EnableLogging();
        // Logging is enabled before the container is built, so failures while resolving services
        // can be logged.
        var container = ContainerProvider.BuildContainer();
        SetEntryAssembly(Assembly.GetExecutingAssembly());

        try
        {
            var log = LogManager.GetCurrentClassLogger();
            log.Debug("Starting Program.Main()");

            _service = container.Resolve<ThreatProtectionService.Service>();
            _service.Run();
        }
        catch (Exception e)
        {
            LogManager.GetCurrentClassLogger().Error(e);
        }
        // Returns whatever exit code the process already holds; Run's outcome does not change it.
        return Environment.ExitCode;
    }

    /// <summary>
    /// The call is compiled in only when NET48_OR_GREATER is defined. .NET has no AppDomainManager,
    /// so no CustomAppDomainManager hosts the service and the entry assembly is already this one:
    /// the file does not define it, and the call and body compile to nothing.
    /// </summary>
    [System.Diagnostics.Conditional("NET48_OR_GREATER")]
    private void SetEntryAssembly(Assembly assembly)
    {
#if NET48_OR_GREATER
        // Any other domain manager, or none, is left alone, so GetEntryAssembly keeps whatever the
        // runtime chose.
        if (!(AppDomain.CurrentDomain.DomainManager is CustomAppDomainManager))
        {
            return;
        }

        // Rewrites the private entry-assembly field of the base AppDomainManager so
        // Assembly.GetEntryAssembly() reports the given assembly. It only runs when the domain
        // manager is a CustomAppDomainManager, and each lookup step gives up quietly if the type
        // or field cannot be found.
        string? appDomainManagerTypeName = typeof(AppDomainManager).AssemblyQualifiedName;
        if (string.IsNullOrEmpty(appDomainManagerTypeName))
        {
            return;
        }

        var appDomainManagerType = Type.GetType(appDomainManagerTypeName);
        if (appDomainManagerType == null)
        {
            return;
        }

        FieldInfo? entryAssemblyField = appDomainManagerType.GetField("m_entryAssembly", BindingFlags.NonPublic | BindingFlags.Instance);
        if (entryAssemblyField == null)
        {
            return;
        }

        entryAssemblyField.SetValue(AppDomain.CurrentDomain.DomainManager, assembly);
#endif
    }

    private void InitializeCLR()
    {
        System.Net.ServicePointManager.SecurityProtocol =
            System.Net.SecurityProtocolType.Tls12 |
            System.Net.SecurityProtocolType.Tls13;

        // GetEntryAssembly can return null when hosted by unmanaged code. The fallback then uses
        // the assembly that holds Service; if initialization fails there, the error is logged and
        // rethrown, which aborts construction.
        var assembly = Assembly.GetEntryAssembly();
        var processPath = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;

        if (assembly != null)
        {
            Liberation.Configuration.SandboxAssembliesCache.Initialize(assembly, processPath);
        }
        else
        {
            try
            {
                assembly = Assembly.GetAssembly(typeof(Service));
                Liberation.Configuration.SandboxAssembliesCache.Initialize(assembly, processPath);
            }
            catch (Exception e)
            {
                var log = LogManager.GetLogger("Program");
                log.Error(() => e.ToString());
                throw;
            }
        }
    }

    private Version? GetAppVersion()
    {
        var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Liberation.Configuration.SandboxAssembliesCache.EntryAssemblyLocation());
        var version = fileVersion.ProductVersion ?? fileVersion.FileVersion;
        // Pre-release, build and trailing text suffixes are dropped before parsing. For example "2.4.1-beta" becomes
        // "2.4.1". A version that still cannot be parsed yields null.
        if (string.IsNullOrEmpty(version))
        {
            return null;
        }
        return Version.TryParse(version.Split('-', '+', ' ').FirstOrDefault() ?? version, out var parsed)
            ? parsed
            : null;
    }

    /// <inheritdoc />
    public int Terminate()
    {
        // Throws NullReferenceException if called before Main has resolved the service.
        _service.Stop();
        return 0;
    }

    /// <inheritdoc />
    public void UpdateDownloaded(UpdateEventArgs updateEventArgs)
    { }

    /// <inheritdoc />
    public void NoUpdatesFound()
    { }

    /// <inheritdoc />
    public void UpdateFound(UpdateEventArgs updateEventArgs)
    { }

    /// <inheritdoc />
    public void UpdateInstalled()
    { }

    /// <inheritdoc />
    public void UpdateRequiresReboot()
    { }

    /// <inheritdoc />
    public void UpdateRequiresAppShutdown(UpdateInfo e)
    { }

    /// <inheritdoc />
    public void UpdateCancelled()
    { }

    /// <inheritdoc />
    public event EventHandler<AppReadyEventArgs> AppReady;

    /// <inheritdoc />
    public event EventHandler<CheckForUpdatesEventArgs> CheckForUpdates;

    /// <inheritdoc />
    public event EventHandler RequestRestart;

    /// <inheritdoc />
    public Version AppVersion => GetAppVersion();
}
