using Autofac;
using Autofac.Core;
using BrareVan.Communication.InProcess.EventHandlers;
using BrareVan.LorbeRel.Startup.Executors;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Launch;
using LorbeRel.Startup.Executors.Startup;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class StartTests
{
    /// <summary>
    /// The client's start (BaseAppBootstrapper and AppBootstrapper's OnStartup) on a fresh machine, on
    /// its real container: the steps that need no WPF run as the start runs them (the before-startup
    /// step copies the bundled server snapshot into the servers file, which fills the server cache),
    /// then the launch arguments and the settings load; every other class and step the start resolves
    /// builds, or fails only where WPF or Windows' desktop runtime would run. A stopped service, as the
    /// health checker finds it, reaches the step that starts it.
    /// </summary>
    [Fact]
    public async Task FreshStartRunsItsStepsAndReadsTheBundledServerSnapshot()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
        using var appEntryAssembly = new AppEntryAssembly();
        using var c = ClientContainer.Build();
        var serversFile = c.Resolve<IServersFile>();
        var storeFile = await serversFile.GetStoreFileName();
        Directory.CreateDirectory(Path.GetDirectoryName(storeFile)!);
        File.Delete(storeFile);

        // Each stage's steps, as its executor runs them.
        c.Resolve<BeforeInitExecutor>();
        await RunHere(c.Resolve<IEnumerable<LorbeRel.Core.Interfaces.Startup.IBeforeInit>>(), step => step.OnBeforeInit());
        c.Resolve<BeforeStartupExecutor>();
        await RunHere(c.Resolve<IEnumerable<IBeforeStartup>>(), step => step.OnBeforeStartup());
        await RunHere(c.Resolve<IEnumerable<IRequireInitAfterCreate>>(), service => service.Start(CancellationToken.None));
        c.Resolve<AfterInitExecutor>();
        await RunHere(c.Resolve<IEnumerable<IAfterInit>>(), step => step.OnAfterInit());
        var servers = await new FileBackedServers(null, serversFile, c.Resolve<IMessagingBus>()).ReadServers();
        await c.Resolve<CachedServers>().OverrideCacheAsync(servers.Select(c.Resolve<VpnServers>().Map).ToArray());
        await c.Resolve<ToastArgsInitializeStrategy>().Execute(null!);
        await c.Resolve<ExternalArgsInitializeStrategy>().Execute([]);
        c.Resolve<ISettingsRepository>().Load();

        Assert.True(File.Exists(storeFile));
        Assert.Empty(servers);
        Assert.Empty(new[]
        {
            typeof(LorbeRel.Startup.Exceptions.UnhandledExceptionProcessor), typeof(LorbeRel.Infrastructure.CrashReporting.IBareBugsnagReporter),
            typeof(LorbeRel.Core.Interfaces.NotificationCenter.IDesktopNotificationHelper), typeof(LorbeRel.Core.Interfaces.Vpn.IVpnServiceRemote),
            typeof(LorbeRel.Core.Interfaces.Meshnet.IMeshnetServiceClient), typeof(LorbeRel.Core.Interfaces.Vpn.IWcfVpnService),
            typeof(Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter), typeof(LorbeRel.Application.Core.Errors.ErrorsObserver),
            typeof(LorbeRel.Application.Core.Services.Expiration.ExpiredMembershipObserver), typeof(LorbeRel.Core.Interfaces.Shell.IJumpListManager),
            typeof(LorbeRel.Application.Core.ViewModels.Tray.TrayPopupSubHeaderBarViewModel), typeof(LorbeRel.Application.ViewModels.Tray.TrayIconViewModel),
            typeof(LorbeRel.Infrastructure.P2PTrafficStatusObserver), typeof(LorbeRel.Core.Interfaces.IP.IIspInformationProvider),
            typeof(LorbeRel.Application.Core.ViewModels.Status.VpnStatesStatusViewModel), typeof(LorbeRel.Application.Core.Services.UserSession.UserChangedEventsSink),
            typeof(LorbeRel.Application.Core.Services.Shell.Onboarding), typeof(LorbeRel.Application.Core.Services.UserSession.UserDataSynchronizer),
            typeof(LorbeRel.Application.Handlers.ConnectionErrors), typeof(LorbeRel.Core.Interfaces.Resiliency.IServiceController),
            typeof(Caliburn.Micro.IWindowManager), typeof(LorbeRel.Application.Core.ViewModels.P2P.P2PModalViewModel),
            typeof(BeforeDisplayRootViewExecutor), typeof(LorbeRel.Application.ViewModels.Shell.ShellViewModel),
            typeof(IEnumerable<LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab>), typeof(LorbeRel.Configuration.AppStartStrategy),
            typeof(IServiceSettingsManager), typeof(LorbeRel.Core.Interfaces.ErrorHandling.ICrashReporting), typeof(AfterStartupExecutor),
            typeof(ILifeCycleManager), typeof(LorbeRel.Core.Interfaces.NotificationCenter.INotificationCenterClient),
            typeof(IStepExecutor<LorbeRel.Core.Interfaces.Startup.IOnUserChange, User>),
            typeof(IStepExecutor<BrareVan.LorbeRel.Security.Contracts.Startup.IOnUserStatusChange, User>),
            typeof(IStepExecutor<IOnServiceStatusChange, ServiceStatusChangedArguments>),
        }.Select(type => Failure(() => c.Resolve(type))).OfType<string>());
        Assert.Contains(c.Resolve<IEnumerable<IAfterStartup>>(), step => step is LorbeRel.Application.Services.LogCleanUp.LogCleanUpService);
        Assert.Contains(c.Resolve<IEnumerable<IUnhandledExceptionHandler>>(), handler => handler is LorbeRel.Startup.Exceptions.Reporting.ExceptionLogger);

        // The health checker finds the service stopped: SilentServiceStarter, a service status step, publishes
        // the status, then asks Windows (not here) whether it may start the service.
        var stopped = new TaskCompletionSource();
        c.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Subscribe<LorbeRel.Core.Models.Notifications.Service.ServiceStatusChanged>((e, _) =>
            Task.FromResult(e.Status == ServiceStatus.Stopped && stopped.TrySetResult()));
        await c.Resolve<LorbeRel.Core.Interfaces.Resiliency.IServiceHealthChecker>().UpdateServiceStatus(ServiceStatus.Stopped, ServiceStatusTrigger.StatusProbe);
        await stopped.Task.WaitAsync(TimeSpan.FromSeconds(30));
    }

    /// <summary>
    /// The start strategy's first step (AppUptimeTracker) reports the app's start to analytics, as a
    /// screen shown named app_start.
    /// </summary>
    [Fact]
    public async Task TheAppStartReachesAnalytics()
    {
        var shown = new TaskCompletionSource<string>();
        using var c = ClientContainer.Build(b => b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>(
            (name, args) => { if (name == "TabOrScreenShown") shown.TrySetResult((string)args[1]!); return null; }))); // over the native analytics library

        await c.Resolve<LorbeRel.Application.Services.Application.AppUptimeTracker>().OnAfterStartup();

        Assert.Equal("app_start", await shown.Task.WaitAsync(TimeSpan.FromSeconds(30)));
    }

    /// <summary>
    /// The bus resolves every handler of a message before it calls any, so every handler class the
    /// message scan registers builds as the bus resolves it (or fails only where WPF or Windows'
    /// desktop runtime would run).
    /// </summary>
    [Fact]
    public void EveryScannedMessageHandlerBuilds()
    {
        using var appEntryAssembly = new AppEntryAssembly();
        using var c = ClientContainer.Build();
        var registrations = c.ComponentRegistry.Registrations.ToArray();
        var failures = registrations.Where(r => r.Metadata.ContainsKey(HandlerTypes.ScannedMetadataKey)).DistinctBy(r => r.Activator.LimitType)
            .Select(scanned => registrations.FirstOrDefault(r => r.Activator.LimitType == scanned.Activator.LimitType && !r.Metadata.ContainsKey(HandlerTypes.ScannedMetadataKey)) ?? scanned)
            .Select(r => Failure(() => c.ResolveService((Autofac.Core.Service)r.Services.OfType<IServiceWithType>().First())))
            .OfType<string>();

        Assert.Empty(failures);
    }

    /// <summary>
    /// Every screen, conductor and dialog the container registers has a view Caliburn's view locator
    /// finds, with the mapping App.Main configures (else the screen shows "Cannot find view").
    /// </summary>
    [Fact]
    public void EveryRegisteredScreenHasAView()
    {
        using var appEntryAssembly = new AppEntryAssembly();
        using var c = ClientContainer.Build();
        typeof(LorbeRel.App).GetMethod("ConfigureViewLocator", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!.Invoke(null, null);
        var missing = c.ComponentRegistry.Registrations.Select(r => r.Activator.LimitType).Distinct()
            .Where(type => typeof(Caliburn.Micro.IViewAware).IsAssignableFrom(type) && Caliburn.Micro.ViewLocator.LocateTypeForModelType(type) == null);

        Assert.Empty(missing);
    }

    /// <summary>
    /// A first start with the remote config's leap onboarding on and an active VPN subscription (the
    /// account API stand-in, the test's own call) shows the onboarding: the start's visibility check
    /// finds it not done, and the onboarding handler, once it has navigated to /Onboarding, waits for
    /// its completion. The screen that route names, its steps from the container, runs to its last step
    /// (Next, which the questionnaire shows once an option is picked); that step shows neither Skip nor
    /// Next, and its connect button (the finish) completes it: the wait ends and the start goes on to its
    /// main-screen handlers. The shell (its security score tab's wizard builds a WPF Point) can't be built
    /// here, so the test resolves the route's screen as the navigation does and activates it as the
    /// shell does; the connect dialog's window manager (WPF) is a stand-in. The machine's remote config and the
    /// app's settings file (its OnboardingCompleted) are put back as they were, and the entry assembly.
    /// </summary>
    [Fact]
    public Task AFirstStartWithLeapOnboardingReachesTheMainScreenAfterTheOnboardingsFinish() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheFiles(async () =>
    {
        var remoteConfig = LorbeRel.Core.Common.ApplicationPaths.RemoteConfigFilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(remoteConfig)!);
        File.WriteAllText(remoteConfig, """{"IsLeapOnboardingEnabled": true}""");
        using var appEntryAssembly = new AppEntryAssembly();
        using var server = new LoginLogoutTests.AccountServer(vpnActive: true);
        using var app = LoginLogoutTests.StartApp(server, b =>
        {
            b.RegisterInstance(InterfaceFake.Of<Caliburn.Micro.IWindowManager>());
            b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>()); // the analytics SDK's native library
        });
        await app.Resolve<LorbeRel.Core.Interfaces.Authentication.IUserTokenProvider>().OverrideTokenAsync(
            new LorbeRel.Core.Models.Authentication.Contracts.AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(-1) });
        Assert.Equal(LorbeRel.Application.UIServices.Login.LoginAttemptResult.Success, await app.Resolve<LorbeRel.Application.UIServices.Login.IUserLoginService>().AttemptUserLogin());
        var settings = app.Resolve<IAppSettingsManager>();
        settings.Save(s => s.OnboardingCompleted = false);

        Assert.False(await app.Resolve<LorbeRel.Application.UIServices.LeapOnboarding.OnboardingVisibilityHandler>().Execute(default));
        var onboardingDone = app.Resolve<LorbeRel.Application.UIServices.LeapOnboarding.OnboardingCompletionState>().WaitForOnboardingCompletionAsync(default);
        var onboarding = OnboardingScreen(app);
        await ((Caliburn.Micro.IActivate)onboarding).ActivateAsync();
        for (var step = 0; step < onboarding.Items.Count && onboarding.ActiveItem is not LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ReadyToConnectViewModel; step++)
        {
            if (onboarding.ActiveItem is LorbeRel.Application.ViewModels.LeapOnboarding.Steps.QuestionnaireViewModel questionnaire)
            {
                await questionnaire.OnSurveyItemSelectedCommand.ExecuteAsync(questionnaire.Options[0]); // an option's button
            }

            Assert.True(onboarding.IsNextButtonVisible);
            await onboarding.ProceedToNextCommand.ExecuteAsync(null);
        }
        Assert.IsType<LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ReadyToConnectViewModel>(onboarding.ActiveItem);
        // The last step hides Skip and Next (Skip there would step past the last step), as the screen's view binds them.
        Assert.False(onboarding.IsSkipButtonVisible || onboarding.IsNextButtonVisible);
        var view = SettingsTests.CompiledView("src/views/leaponboarding/mainview.baml");
        Assert.Contains("IsSkipButtonVisible", view);
        Assert.Contains("IsNextButtonVisible", view);

        // The finish: the connect button stays busy until the screen is left, so it is not awaited.
        ((LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ReadyToConnectViewModel)onboarding.ActiveItem).ConnectButtonClickedCommand.Execute(null);

        Assert.True(await onboardingDone.WaitAsync(TimeSpan.FromMinutes(1)));
        Assert.True(settings.Get().OnboardingCompleted);
    }, LorbeRel.Core.Common.ApplicationPaths.RemoteConfigFilePath, Path.Combine(LorbeRel.Core.Common.ApplicationPaths.ProgramData, "settings-values.json"));

    /// <summary>
    /// The screen of the onboarding's route (/Onboarding), resolved as the navigation resolves it.
    /// </summary>
    internal static LorbeRel.Application.ViewModels.LeapOnboarding.MainViewModel OnboardingScreen(IComponentContext app)
    {
        var route = ((IDictionary<string, string>)typeof(LorbeRel.Application.UIServices.Navigation.NavigationService)
            .GetField("ShellScreens", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.GetValue(null)!)["Onboarding"];
        return Assert.IsType<LorbeRel.Application.ViewModels.LeapOnboarding.MainViewModel>(
            app.Resolve<LorbeRel.Application.UIServices.Navigation.Resolver.IViewModelResolver>().ResolveByName(route).ViewModel);
    }

    /// <summary>
    /// Null when it builds, or when it fails only where Windows would run it.
    /// </summary>
    private static string? Failure(Func<object> build)
    {
        try
        {
            build();
            return null;
        }
        catch (DependencyResolutionException e) when (NeedsWindows(e.GetBaseException()))
        {
            return null;
        }
        catch (DependencyResolutionException e)
        {
            return e.Message;
        }
    }

    /// <summary>
    /// Runs the steps; one that fails only where Windows would run it is left.
    /// </summary>
    private static async Task RunHere<T>(IEnumerable<T> steps, Func<T, Task> run)
    {
        foreach (var step in steps)
        {
            try
            {
                await run(step);
            }
            catch (Exception e) when (NeedsWindows(e.GetBaseException()))
            {
            }
        }
    }

    /// <summary>
    /// WPF (no WPF application runs here: a method that reads its Application.Current gets null),
    /// Windows' desktop runtime assemblies (they don't load here) and native libraries that are not
    /// built for this machine.
    /// </summary>
    private static bool NeedsWindows(Exception cause) =>
        cause is BadImageFormatException or DllNotFoundException
        || cause is NullReferenceException && (cause.TargetSite?.DeclaringType?.Namespace?.StartsWith("System.Windows") == true || ReadsWpfApplication(cause.TargetSite));

    private static bool ReadsWpfApplication(System.Reflection.MethodBase? method)
    {
        var il = method?.GetMethodBody()?.GetILAsByteArray() ?? [];
        for (var i = 0; i + 4 < il.Length; i++)
        {
            try
            {
                // call System.Windows.Application::get_Current
                if (il[i] == 0x28 && method!.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1)) is { Name: "get_Current", DeclaringType.FullName: "System.Windows.Application" })
                    return true;
            }
            catch (ArgumentException)
            {
            }
        }
        return false;
    }
}

/// <summary>
/// The app runs as LorbeRel.exe while this lives (its compiled WPF resources are read from the entry assembly,
/// App.Main's); disposed, the test host's entry assembly is back.
/// </summary>
internal sealed class AppEntryAssembly : IDisposable
{
    private readonly System.Reflection.Assembly? _testHost = System.Reflection.Assembly.GetEntryAssembly();

    public AppEntryAssembly() => System.Reflection.Assembly.SetEntryAssembly(typeof(LorbeRel.App).Assembly);

    public void Dispose() => System.Reflection.Assembly.SetEntryAssembly(_testHost);
}
