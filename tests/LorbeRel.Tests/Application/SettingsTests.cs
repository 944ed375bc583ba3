using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.Infrastructure.Settings.Sqlite;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using Liberation.Configuration;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Configuration;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.UIServices.Shell.Startup.Handlers;
using LorbeRel.Application.ViewModels.Settings;
using LorbeRel.Application.ViewModels.Settings.Connection;
using LorbeRel.Application.ViewModels.Settings.KillSwitch;
using LorbeRel.Application.ViewModels.Settings.SplitTunneling;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Settings.WCFService;
using LorbeRel.Infrastructure.Windows.SplitTunneling;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using IServiceSettings = LorbeRel.Service.Settings.ISettingsManager;
using ISettings = BrareVan.Infrastructure.Settings.ISettings;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class SettingsTests
{
    /// <summary>
    /// The started client service (066) and the app's settings path as the start's modules register it
    /// (GrpcClientModule, InfrastructureModule's service clients, SettingsModule's managers, the
    /// settings stores of SettingsInfrastructureModule, UIModule's settings screens); Windows-only and
    /// outside parts (dialogs, browser, analytics SDK) answer defaults.
    /// </summary>
    private sealed class App : IDisposable
    {
        public readonly LorbeRel.Startup.MelranexContainer ServiceContainer;
        public readonly LorbeRel.Service.Service Service;
        public readonly IContainer Container;
        public readonly string Root = Directory.CreateTempSubdirectory("lorberel-settings-").FullName;

        public App()
        {
            SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
            ServiceContainer = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
            Service = ServiceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
            Service.Start().GetAwaiter().GetResult();
            // As in the other pipe tests, discovery looks at this test's service pipe only.
            IpcOptions.Instance.PipesPattern = Service.Channel + "*";

            // The app's configuration layers, with this test's "service" settings database in place
            // of the program data one.
            var configuration = ConfigurationManagerFactory.CreateBase();
            configuration.AddSqlite(Path.Combine(Root, "service.db"));
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(configuration);
            services.AddSingleton<ISettings>(new SqliteSettings(new Dictionary<string, string>
            {
                ["service"] = Path.Combine(Root, "service.db"),
                [CustomDnsConfig.SectionKey] = Path.Combine(Root, "connection.db"),
                [ConnectionFlowConfig.SectionKey] = Path.Combine(Root, "connection.db"),
                [ConnectionPreferencesConfig.SectionKey] = Path.Combine(Root, "connection.db"),
            }, configuration));
            services.AddOptions<LorbeRelFeatureConfig>().BindConfiguration("");
            services.AddOptions<RemoteConfigDto>().BindConfiguration("");
            services.AddConfigForAppKillSwitchConfig().AddConfigForInternetKillSwitchConfig()
                .AddConfigForConnectionFlowConfig().AddConfigForConnectionPreferencesConfig();

            var builder = new ContainerBuilder();
            builder.Populate(services);
            builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
            builder.RegisterModule<GrpcClientModule>();
            builder.RegisterModule<IpcDiscoveryModule>();
            builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
            builder.RegisterInstance(NullLoggerFactory.Instance).As<ILoggerFactory>();
            builder.RegisterType<PipeDiscoveryInitializer>().As<IBeforeInit>();
            builder.RegisterType<LorbeRel.FeatureConfig.Configs.FeatureConfigFacade>().As<IFeatureConfigFacade>();
            builder.RegisterInstance(LoginLogoutTests.StoredSettings(Root)).As<IAppSettingsManager>();
            builder.RegisterInstance(new SettingsProxyContractsMapper());
            builder.RegisterInstance(new SandboxAssembliesCacheProvider()).As<ISandboxAssembliesCacheProvider>();
            builder.RegisterType<FileIO>().As<IFileIO>();
            builder.RegisterType<CommandFactory>().As<ICommandFactory>();
            builder.RegisterType<AppKillSwitchMigrationStatus>();
            builder.RegisterType<AppKillSwitchConfigFacade>().As<IAppKillSwitchConfigFacade>().SingleInstance();
            builder.RegisterType<SettingsServiceClient>().SingleInstance();
            builder.RegisterType<ServiceSettingsManager>().As<IServiceSettingsManager>().SingleInstance();
            builder.RegisterType<SplitTunnelingClient>().SingleInstance();
            builder.RegisterType<SplitTunnelingManager>().As<ISplitTunnelingManager>().SingleInstance();
            builder.RegisterType<KillSwitchSettingsManager>().As<IKillSwitchSettingsManager>().SingleInstance();
            builder.RegisterType<DnsSettingsManager>().As<IDnsSettingsManager>().SingleInstance();
            builder.RegisterType<ConnectionFlowMigrationStatus>();
            builder.RegisterType<ConnectionPreferencesMigrationStatus>();
            builder.RegisterType<ConnectionConfigFacade>().As<IConnectionConfigFacade>().SingleInstance();
            builder.RegisterType<LorbeRel.Application.Services.AutoConnect.AutoConnectPersistedSettings>().As<LorbeRel.Core.Interfaces.AutoConnect.IAutoConnectPersistedSettings>().SingleInstance();
            builder.RegisterType<LorbeRel.Application.Services.PreferredLocation.PreferredLocationPersistedSettings>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<LorbeRel.Application.Services.AutoConnect.AutoConnectSettingManager>().As<LorbeRel.Core.Interfaces.AutoConnect.IAutoConnectSettingManager>().SingleInstance();
            builder.RegisterType<AutoConnectSettingViewModel>().SingleInstance();
            // The settings screens, as UIModule registers them.
            builder.RegisterType<AppVersionViewModel>().SingleInstance();
            builder.RegisterType<AppKillSwitchSettingsViewModel>().SingleInstance();
            builder.RegisterType<InternetKillSwitchSettingsViewModel>().SingleInstance();
            builder.RegisterType<KillSwitchSettingsViewModel>().As<ISettingsTab>().AsSelf().SingleInstance();
            builder.RegisterType<SplitTunnelingAnalyticsContextService>().SingleInstance();
            builder.RegisterType<SelectedAppsViewModel>().SingleInstance();
            builder.RegisterType<SplitTunnelingViewModel>().SingleInstance();
            builder.RegisterType<SplitTunnelingSettingsViewModel>().As<ISettingsTab>().AsSelf().SingleInstance();
            builder.RegisterType<LorbeRel.Application.Core.ViewModels.Settings.AppSelect.AppSelectViewModel>();
            builder.RegisterType<DnsSettingViewModel>().SingleInstance();
            builder.RegisterInstance(InterfaceFake.Of<IThreatProtectionFeatureConfig>());
            builder.RegisterInstance(InterfaceFake.Of<IMeshnetFeatureConfig>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.ErrorHandling.ICrashReporting>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.KillSwitch.IKillSwitchCompatibilityService>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.MessageBoxes.IMessageBoxesHandler>());
            builder.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.Shell.Abstractions.Navigation.INavigator>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Application.IBrowser>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>());
            builder.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>());
            builder.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionStateService>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.AutoConnect.IAutoConnector>());
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.AutoConnect.IAutoConnectResolver>());
            builder.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IAutoConnectProtocolPromptService>());
            builder.RegisterInstance(InterfaceFake.Of<IProtocolSetter>());
            Container = builder.Build();

            foreach (var step in Container.Resolve<IEnumerable<IBeforeInit>>())
            {
                step.OnBeforeInit().GetAwaiter().GetResult();
            }
            IpcTestWait.For(() => Container.Resolve<IPipeDiscovery>().ChannelsOfCapability(IpcServerNames.LorbeRelServiceCapabilities).Contains(Service.Channel))
                .GetAwaiter().GetResult();
        }

        public IServiceSettings ServiceSettings => ServiceContainer.ResolveWithoutLifeTimeScope<IServiceSettings>();

        public void Dispose()
        {
            Container.Dispose();
            Service.Stop();
            ServiceContainer.Dispose();
        }
    }

    /// <summary>
    /// Job 2: the kill switch and split tunnelling tabs are the settings screen's tabs (the screen
    /// itself, a main-screen tab, names WPF types and does not load here) and the split tunnelling tab
    /// opens and shows the service's status (off Windows its driver does not answer); the app kill switch with its apps and a split-tunnelling app set
    /// through the tabs' managers reach the started service.
    /// </summary>
    [Fact]
    public async Task SettingsTabsOpenAndKillSwitchAndSplitTunnellingReachTheService()
    {
        using var app = new App();
        var tabs = app.Container.Resolve<IEnumerable<ISettingsTab>>().OrderBy(t => t.Order).ToList();
        Assert.Equal(new[] { typeof(KillSwitchSettingsViewModel), typeof(SplitTunnelingSettingsViewModel) }, tabs.Select(t => t.GetType()));
        var splitTunnellingTab = (SplitTunnelingSettingsViewModel)tabs[1];
        await ((Caliburn.Micro.IActivate)splitTunnellingTab).ActivateAsync();
        await splitTunnellingTab.SplitTunnelingViewModel.CheckIfSplitTunnelingFaulty();
        Assert.Equal(SplitTunnelingStatus.DriverNotInstalled, splitTunnellingTab.SplitTunnelingViewModel.SplitTunnelingStatus);

        var browser = Path.Combine(app.Root, "browser.exe");
        File.WriteAllText(browser, string.Empty);
        var apps = new[] { new AppInfo("browser", "Browser", browser, string.Empty, string.Empty, AppType.Native) };
        var killSwitch = app.Container.Resolve<IKillSwitchSettingsManager>();
        await killSwitch.SetKillSwitchApps(apps);
        await killSwitch.SetKillSwitch(true);
        var splitTunnelling = app.Container.Resolve<ISplitTunnelingManager>();
        await splitTunnelling.SetApps(apps);
        await splitTunnelling.SetSplitTunnelingEnabled(true);

        var stored = app.ServiceSettings.GetKillSwitchSettings();
        Assert.True(stored.IsEnabled);
        Assert.Equal(browser, Assert.Single(stored.Apps).Path);
        var split = app.ServiceSettings.GetSplitTunnelingSettings();
        Assert.True(split.IsEnabled);
        Assert.Equal(browser, Assert.Single(split.Apps).Path);

        await killSwitch.SetKillSwitch(false);
        await splitTunnelling.SetSplitTunnelingEnabled(false);
    }

    /// <summary>
    /// Job 2: the full kill switch reaches the service and its state is read back where the screen and
    /// the sign-in lift read it; it is lifted for sign-in and put back by the start after sign-in (only
    /// then).
    /// </summary>
    [Fact]
    public async Task InternetKillSwitchIsReadBackAndComesBackAfterSignIn()
    {
        using var app = new App();
        app.Container.Resolve<IAppSettingsManager>().Save(s => s.InternetKillSwitchInFullMode = true);
        var killSwitch = app.Container.Resolve<IKillSwitchSettingsManager>();
        var restoreAtStart = new KillSwitchReEnableHandler(NullLogger<KillSwitchReEnableHandler>.Instance, killSwitch);

        Assert.True(await killSwitch.SetInternetKillSwitch(true));
        Assert.True(killSwitch.IsInternetKillSwitchEnabled());
        Assert.True(await killSwitch.GetInternetKillSwitchEnabled());
        Assert.True(app.ServiceSettings.GetInternetKillSwitchSettings().IsEnabled);

        await new KillSwitchAuthState(killSwitch, NullLogger<KillSwitchAuthState>.Instance).DisableKillSwitch();
        Assert.False(app.ServiceSettings.GetInternetKillSwitchSettings().IsEnabled);
        Assert.True(await restoreAtStart.Execute(default));
        Assert.True(app.ServiceSettings.GetInternetKillSwitchSettings().IsEnabled);

        Assert.True(await killSwitch.SetInternetKillSwitch(false));
        Assert.True(await restoreAtStart.Execute(default));
        Assert.False(app.ServiceSettings.GetInternetKillSwitchSettings().IsEnabled);
        Assert.False(killSwitch.IsInternetKillSwitchEnabled());
    }

    /// <summary>
    /// Job 2: an auto-connect type picked on the Connection tab is stored and read back from the
    /// settings file, as after the app restarts.
    /// </summary>
    [Fact]
    public async Task AnAutoConnectTypePickedIsReadBackAfterTheAppRestarts()
    {
        using var app = new App();

        await app.Container.Resolve<AutoConnectSettingViewModel>().AutoConnectTypeChanged(AutoConnectType.UntrustedWiFi);

        var stored = await LoginLogoutTests.StoredOnceWritten(app.Root, s => s.SelectedAutoConnectTypes.Contains(AutoConnectType.UntrustedWiFi));
        Assert.Equal(new[] { AutoConnectType.UntrustedWiFi }, stored.SelectedAutoConnectTypes);
    }

    /// <summary>
    /// Job 2: a custom DNS entry is stored from its slot's save only when it is an IPv4 address.
    /// </summary>
    [Fact]
    public async Task ACustomDnsEntryThatIsNotAnAddressIsRefused()
    {
        using var app = new App();
        var dns = app.Container.Resolve<DnsSettingViewModel>();
        var manager = app.Container.Resolve<IDnsSettingsManager>();

        dns.SaveDnsHosts(new DnsViewModel("not-an-ip", true, false, 0));
        dns.SaveDnsHosts(new DnsViewModel("9.9.9.9", true, false, 1));

        await IpcTestWait.For(() => manager.GetDnsHostList().Result.Contains("9.9.9.9"));
        Assert.DoesNotContain("not-an-ip", await manager.GetDnsHostList());
    }
    /// <summary>
    /// Job 2: a General-tab value set through the registered IWriteableOptions&lt;AppSettings&gt;
    /// (SettingsInfrastructureModule's configuration) is read back at once and by a new container over
    /// the user's settings database, as after the app restarts.
    /// </summary>
    [Fact]
    public async Task AnAppSettingSetThroughTheWriteableOptionsIsReadBackAfterARestart()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? Directory.CreateTempSubdirectory("lorberel-local-").FullName);
        SandboxAssembliesCache.Initialize(typeof(SettingsInfrastructureModule).Assembly, Environment.ProcessPath);
        static IContainer Run()
        {
            var builder = new ContainerBuilder();
            typeof(SettingsInfrastructureModule).GetMethod("RegisterConfiguration", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, new object[] { builder });
            return builder.Build();
        }

        bool minimized;
        using (var firstRun = Run())
        {
            var options = firstRun.Resolve<IWriteableOptions<AppSettings>>();
            minimized = !options.CurrentValue.StartMinimized;
            await options.Set(s => s.StartMinimized, minimized);
            Assert.Equal(minimized, options.CurrentValue.StartMinimized);
        }

        using var restarted = Run();
        Assert.Equal(minimized, restarted.Resolve<IWriteableOptions<AppSettings>>().CurrentValue.StartMinimized);
    }
}
