using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Settings.Account;
using Autofac;
using Autofac.Core;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.Infrastructure.Settings.Options;
using Liberation.Configuration;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.UIServices.Shell.Startup.Handlers;
using LorbeRel.Application.ViewModels.Settings;
using LorbeRel.Application.ViewModels.Settings.Connection;
using LorbeRel.Application.ViewModels.Settings.General;
using LorbeRel.Application.ViewModels.Settings.KillSwitch;
using LorbeRel.Application.ViewModels.Settings.SplitTunneling;
using LorbeRel.Application.Services.TrustedWifi;
using IBeforeStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.Settings.Migrations;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery;
using IServiceSettings = LorbeRel.Service.Settings.ISettingsManager;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class SettingsTests
{
    /// <summary>
    /// The client's real container, with the analytics SDK's native library (its context setters and
    /// UI events) answering nothing.
    /// </summary>
    private static IContainer Client(Action<ContainerBuilder>? outsideHosts = null) => ClientContainer.Build(b =>
    {
        b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>());
        b.RegisterInstance(InterfaceFake.Of<FendaTo.BridaLia.Interfaces.IBridaLiaUiEvents>());
        outsideHosts?.Invoke(b);
    });

    /// <summary>The started client service (066) on its pipe and the client's real container, which has found it.</summary>
    private sealed class App : IDisposable
    {
        public readonly LorbeRel.Startup.MelranexContainer ServiceContainer;
        public readonly LorbeRel.Service.Service Service;
        public readonly IContainer Container;

        public App(Action<ContainerBuilder>? outsideHosts = null)
        {
            SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
            ServiceContainer = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
            Service = ServiceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
            Service.Start().GetAwaiter().GetResult();
            // As in the other pipe tests, discovery looks at this test's service pipe only.
            IpcOptions.Instance.PipesPattern = Service.Channel + "*";
            Container = Client(outsideHosts);
            Container.Resolve<IEnumerable<IBeforeInit>>().OfType<PipeDiscoveryInitializer>().Single().OnBeforeInit().GetAwaiter().GetResult();
            IpcTestWait.For(() => Container.Resolve<IPipeDiscovery>().ChannelsOfCapability(IpcServerNames.LorbeRelServiceCapabilities).Contains(Service.Channel))
                .GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Container.Dispose();
            Service.Stop();
            ServiceContainer.Dispose();
        }
    }

    /// <summary>
    /// Job 2: Settings opens on the tab an OpenSettings names: the settings navigator hands its key to
    /// the settings screen (the activator, queued while the screen is shut), and the main screen,
    /// handling the same message, activates the settings screen, which shows the container's tabs in
    /// order with the named one open. The main screen's security score tab builds a WPF Point here, so
    /// the test activates the settings screen (a registered main-screen tab) as the main screen does.
    /// </summary>
    [Fact]
    public async Task OpenSettingsOpensTheSettingsScreenOnTheNamedTab()
    {
        using var c = ClientContainer.Build();
        Assert.Contains(c.ComponentRegistry.RegistrationsFor(new TypedService(typeof(IMainScreenTab))), r => r.Activator.LimitType == typeof(SettingsOverviewViewModel));
        var settings = c.Resolve<SettingsOverviewViewModel>();

        await c.Resolve<SettingsNavigator>().Handle(new OpenSettings(SettingType.Account, string.Empty), default);
        await ((Caliburn.Micro.IActivate)settings).ActivateAsync();

        Assert.Equal(new[] { typeof(GeneralSettingsViewModel), typeof(AccountSettingsViewModel), typeof(ConnectionSettingsViewModel), typeof(KillSwitchSettingsViewModel), typeof(SplitTunnelingSettingsViewModel) },
            settings.Items.Select(t => t.GetType()));
        Assert.IsType<AccountSettingsViewModel>(settings.ActiveItem);
    }

    /// <summary>
    /// Job 2: the app kill switch with its apps and a split-tunnelling app, set through the tabs'
    /// managers, reach the started service, and the service as it starts again reads them back from its
    /// settings file.
    /// </summary>
    [Fact]
    public Task KillSwitchAndSplitTunnellingAreReadBackAfterTheServiceRestarts() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheServiceSettingsFile(async _ =>
    {
        var browser = Path.Combine(Directory.CreateTempSubdirectory("lorberel-settings-").FullName, "browser.exe");
        File.WriteAllText(browser, string.Empty);
        var apps = new[] { new AppInfo("browser", "Browser", browser, string.Empty, string.Empty, AppType.Native) };
        using var app = new App();
        var killSwitch = app.Container.Resolve<IKillSwitchSettingsManager>();
        var splitTunnelling = app.Container.Resolve<ISplitTunnelingManager>();
        try
        {
            await killSwitch.SetKillSwitchApps(apps);
            await killSwitch.SetKillSwitch(true);
            await splitTunnelling.SetApps(apps);
            await splitTunnelling.SetSplitTunnelingEnabled(true);

            using (var restarted = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false)))
            {
                var stored = restarted.ResolveWithoutLifeTimeScope<IServiceSettings>();
                Assert.True(stored.GetKillSwitchSettings().IsEnabled);
                Assert.Equal(browser, Assert.Single(stored.GetKillSwitchSettings().Apps).Path);
                Assert.True(stored.GetSplitTunnelingSettings().IsEnabled);
                Assert.Equal(browser, Assert.Single(stored.GetSplitTunnelingSettings().Apps).Path);
            }
        }
        finally
        {
            await killSwitch.SetKillSwitch(false);
            await splitTunnelling.SetSplitTunnelingEnabled(false);
        }
    });

    /// <summary>
    /// Job 2: the full kill switch reaches the service and its state is read back where the screen and
    /// the sign-in lift read it; it is lifted for sign-in and put back by the start after sign-in (only
    /// then).
    /// </summary>
    [Fact]
    public async Task InternetKillSwitchIsReadBackAndComesBackAfterSignIn()
    {
        using var app = new App();
        var fullMode = app.Container.Resolve<IAppSettingsManager>().Get().InternetKillSwitchInFullMode;
        try
        {
            app.Container.Resolve<IAppSettingsManager>().Save(s => s.InternetKillSwitchInFullMode = true);
            var killSwitch = app.Container.Resolve<IKillSwitchSettingsManager>();
            var restoreAtStart = app.Container.Resolve<KillSwitchReEnableHandler>();
            var service = app.ServiceContainer.ResolveWithoutLifeTimeScope<IServiceSettings>();

            Assert.True(await killSwitch.SetInternetKillSwitch(true));
            Assert.True(killSwitch.IsInternetKillSwitchEnabled());
            Assert.True(await killSwitch.GetInternetKillSwitchEnabled());
            Assert.True(service.GetInternetKillSwitchSettings().IsEnabled);

            await app.Container.Resolve<IKillSwitchAuthState>().DisableKillSwitch();
            Assert.False(service.GetInternetKillSwitchSettings().IsEnabled);
            Assert.True(await restoreAtStart.Execute(default));
            Assert.True(service.GetInternetKillSwitchSettings().IsEnabled);

            Assert.True(await killSwitch.SetInternetKillSwitch(false));
            Assert.True(await restoreAtStart.Execute(default));
            Assert.False(service.GetInternetKillSwitchSettings().IsEnabled);
            Assert.False(killSwitch.IsInternetKillSwitchEnabled());
        }
        finally
        {
            app.Container.Resolve<IAppSettingsManager>().Save(s => s.InternetKillSwitchInFullMode = fullMode);
            await app.Container.Resolve<IKillSwitchSettingsManager>().SetInternetKillSwitch(false);
        }
    }

    /// <summary>
    /// Job 2: the onboarding's VPN page, switched off by the user, turns on neither auto-connect nor the
    /// app kill switch when the onboarding applies its preferences.
    /// </summary>
    [Fact]
    public Task TheOnboardingsVpnPageSwitchedOffLeavesAutoConnectAndTheKillSwitchOff() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheServiceSettingsFile(async _ =>
    {
        using var app = new App();
        var autoConnect = app.Container.Resolve<IAutoConnectSettingManager>();
        var killSwitch = app.Container.Resolve<IKillSwitchSettingsManager>();
        var previous = await autoConnect.GetCurrentAutoConnectTypes();
        try
        {
            await autoConnect.SetMultipleAutoConnectType([AutoConnectType.Off], "test");
            await killSwitch.SetKillSwitch(false);
            var page = app.Container.Resolve<LorbeRel.Application.ViewModels.OnboardingV2.Pages.VpnViewModel>();

            page.IsEnabled = false;
            await page.ApplyFeaturePreferences();

            Assert.Equal(new[] { AutoConnectType.Off }, await autoConnect.GetCurrentAutoConnectTypes());
            Assert.False(await killSwitch.IsAppKillSwitchEnabled());
        }
        finally
        {
            await autoConnect.SetMultipleAutoConnectType(previous, "test");
            await killSwitch.SetKillSwitch(false);
        }
    });

    /// <summary>
    /// Job 2: the express onboarding's promotional page, after an onboarding whose auto-connect feature is
    /// enabled, hides its close button and labels its primary button Next; after one where it is not, it
    /// shows the close button and the failed label.
    /// </summary>
    [Fact]
    public async Task TheOnboardingsPromotionalPageLabelsItsButtonByTheAutoConnectChoice()
    {
        // No part holds an IOpenThreatProtectionUrl, which the page's onboarding manager takes.
        using var app = Client(b => b.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.ThreatProtection.UI.Services.OnboardingV2.IOpenThreatProtectionUrl>()));
        var autoConnect = app.Resolve<LorbeRel.Application.UIServices.OnboardingSetup.Features.AutoConnectOnboardingFeature>();
        foreach (var (chosen, failed) in new[] { (AutoConnectType.Default, false), (AutoConnectType.Ethernet, true) })
        {
            autoConnect.Items = [chosen];
            var page = app.Resolve<LorbeRel.Application.ViewModels.Onboarding.OnboardingPromotionalViewModel>();
            await page.Handle(new LorbeRel.Application.UIServices.OnboardingSetup.ExpressOnboardingCompleted([autoConnect]), default);

            await ((Caliburn.Micro.IActivate)page).ActivateAsync();

            Assert.Equal(failed, page.IsCloseButtonVisible);
            Assert.Equal((failed ? nameof(LorbeRel.Resources.TranslationKeys.PromotionalOnboardingPageFailedNextButton) : nameof(LorbeRel.Resources.TranslationKeys.PromotionalOnboardingPageNextButton)).GetValue(),
                page.PrimaryButtonText);
        }
    }

    /// <summary>
    /// Job 2: an auto-connect type picked on the Connection tab is kept in the app's settings file
    /// and read back after the app restarts (auto-connect does not go to the service).
    /// </summary>
    [Fact]
    public async Task AnAutoConnectTypePickedIsReadBackAfterTheAppRestarts()
    {
        AutoConnectType[]? previous = null;
        try
        {
            using (var app = Client())
            {
                previous = await app.Resolve<IAutoConnectSettingManager>().GetCurrentAutoConnectTypes();
                await app.Resolve<IAutoConnectSettingManager>().SetMultipleAutoConnectType([AutoConnectType.Off], "test");
                await app.Resolve<AutoConnectSettingViewModel>().AutoConnectTypeChanged(AutoConnectType.UntrustedWiFi);
            }

            await IpcTestWait.For(() =>
            {
                using var restarted = Client();
                return restarted.Resolve<IAutoConnectSettingManager>().GetCurrentAutoConnectTypes().Result.SequenceEqual(new[] { AutoConnectType.UntrustedWiFi });
            });
        }
        finally
        {
            if (previous != null)
            {
                using var last = Client();
                await last.Resolve<IAutoConnectSettingManager>().SetMultipleAutoConnectType(previous, "test");
            }
        }
    }

    /// <summary>
    /// Job 2: the Connection tab's "all networks" box stores the three network types, and the
    /// resolver then connects on this machine's wired network (no trusted Wi-Fi covers it); with
    /// auto-connect off it does not. The security score's auto-connect row reads the same choice (its
    /// connect-on-startup switch is blocked while all networks are chosen).
    /// </summary>
    [Fact]
    public async Task AnAutoConnectChoiceMakesTheResolverConnectOnAnUntrustedNetwork()
    {
        using var app = Client();
        var manager = app.Resolve<IAutoConnectSettingManager>();
        var previous = await manager.GetCurrentAutoConnectTypes();
        try
        {
            await manager.SetMultipleAutoConnectType([AutoConnectType.Off], "test");
            // The network as the start's CurrentNetwork step reads it.
            app.Resolve<INetworkScanner>().CheckNetworkAdapters(false);
            var resolver = app.Resolve<IAutoConnectResolver>();
            var scoreRow = app.Resolve<LorbeRel.Core.Interfaces.SecurityScore.IAutoConnectSecurityFeature>();
            Assert.False(await resolver.ShouldAutoConnect());
            Assert.False(await scoreRow.IsBlocked());

            var tab = app.Resolve<ConnectionSettingsViewModel>().AutoConnectSetting;
            await tab.AutoConnectTypeChanged(AutoConnectType.Default);

            Assert.True(tab.AutoConnectAll);
            Assert.True(await resolver.ShouldAutoConnect());
            Assert.True(await scoreRow.IsBlocked());
        }
        finally
        {
            await manager.SetMultipleAutoConnectType(previous, "test");
        }
    }

    /// <summary>
    /// Job 2: an OpenVPN protocol picked in the Connection tab's protocol list (after the start's
    /// connection settings migration) is the protocol of the connect the started service receives
    /// for a query that names none, as the preferred location's quick connect builds it. The service
    /// refuses it (no OpenVPN template ships: none is on the machine or beside the service while it runs, and
    /// those there before are put back) and its refusal brings the connect back to the app.
    /// </summary>
    [Fact]
    public Task AProtocolChosenOnTheConnectionTabReachesTheConnectTheServiceReceives() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheFiles(async () =>
    {
        foreach (var template in LorbeRel.Tests.Service.OpenVpnConfigTests.Templates.Where(File.Exists))
        {
            File.Delete(template);
        }
        await using var app = await ConnectionTests.App.Start(register: b => b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>()));
        var received = new List<VpnProtocolProxy>();
        app.Container.Resolve<IWcfVpnService>().VpnErrorOccuredEvent += (_, e) => { lock (received) received.Add(e.Connection.VpnProtocol); };
        var picker = app.Container.Resolve<ConnectionSettingsViewModel>().ProtocolSelection;
        await ((Caliburn.Micro.IActivate)picker).ActivateAsync();
        var choice = picker.SelectedProtocol.ConnectionProtocol == ConnectionProtocol.OpenVPN_TCP ? ConnectionProtocol.OpenVPN_UDP : ConnectionProtocol.OpenVPN_TCP;

        await picker.ChangeProtocolCommand.ExecuteAsync(picker.AvailableProtocols.First(p => p.ConnectionProtocol == choice));
        await Record.ExceptionAsync(() => app.Container.Resolve<IVpnConnection>().Connect(new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Standard).Build(), null!));

        Assert.Equal(choice, picker.SelectedProtocol.ConnectionProtocol);
        await IpcTestWait.For(() => { lock (received) return received.Contains(choice == ConnectionProtocol.OpenVPN_TCP ? VpnProtocolProxy.Tcp : VpnProtocolProxy.Udp); });
    }, LorbeRel.Tests.Service.OpenVpnConfigTests.Templates);

    /// <summary>
    /// Job 2: the Connection tab's protocol list (after the start's connection settings migration) shows
    /// the five protocols, each row under its title's text, and the CalroRio row's button (with the row)
    /// stores the CalroRio transport as the protocol the connects read. The stored protocols are in this
    /// machine's connection settings database: they are put back.
    /// </summary>
    [Fact]
    public async Task TheProtocolListShowsTheFiveProtocolsAndACalroRioPickStoresItsTransport()
    {
        using var app = Client();
        await app.Resolve<IEnumerable<IBeforeStartup>>().OfType<ConnectionSettingsMigration>().Single().OnBeforeStartup();
        var config = app.Resolve<IConnectionConfigFacade>();
        var (vpnProtocol, connectionProtocol) = (await config.GetVpnProtocol(), await config.GetConnectionProtocol());
        try
        {
            await config.SetConnectionProtocol(ConnectionProtocol.Auto);
            await config.SetVpnProtocol(LorbeRel.Core.Models.Vpn.VpnProtocol.Udp);
            var picker = app.Resolve<ConnectionSettingsViewModel>().ProtocolSelection;
            await ((Caliburn.Micro.IActivate)picker).ActivateAsync();

            Assert.Equal(new[]
            {
                LorbeRel.Resources.TranslationKeys.Prop_Connection_Auto, LorbeRel.Resources.TranslationKeys.Set_Protocol_Mode_ValsaLia,
                LorbeRel.Resources.TranslationKeys.Prop_Connect_WhisperVpn, LorbeRel.Resources.TranslationKeys.Set_Protocol_Mode_OpenVpnTcp,
                LorbeRel.Resources.TranslationKeys.Set_Protocol_Mode_OpenVpnUdp,
            }, picker.AvailableProtocols.Select(p => p.TitleKey));
            var view = CompiledView("src/views/settings/connection/protocolselectionview.baml");
            Assert.Contains("ResourceTranslateExtension", view);
            Assert.Contains("TitleKey", view);
            await picker.ChangeProtocolCommand.ExecuteAsync(picker.AvailableProtocols.Single(p => p.ConnectionProtocol == ConnectionProtocol.CalroRio));

            Assert.Equal(ConnectionProtocol.CalroRio, picker.SelectedProtocol.ConnectionProtocol);
            Assert.Equal(app.Resolve<BrareVan.LorbeRel.Vpn.Services.CalroRio.ICalroRioTransportRotator>().CurrentTransport, await config.GetVpnProtocol());
        }
        finally
        {
            await config.SetVpnProtocol(vpnProtocol);
            await config.SetConnectionProtocol(connectionProtocol);
        }
    }

    /// <summary>
    /// Job 2: the General tab's background-process switch (its command, after the check box) is saved
    /// and reaches the started service's start-type change, which the service makes through Windows'
    /// service control manager (advapi32, not on this machine: the call fails there, after its retries).
    /// </summary>
    [Fact]
    public async Task TheGeneralTabsBackgroundProcessSwitchReachesTheServicesStartTypeChange()
    {
        using var app = new App();
        var settings = app.Container.Resolve<IAppSettingsManager>();
        var previous = settings.Get().AllowBackgroundProcesses;
        try
        {
            var toggle = app.Container.Resolve<IEnumerable<ISettingsTab>>().OfType<GeneralSettingsViewModel>().Single().BackgroundProcess;
            await ((Caliburn.Micro.IActivate)toggle).ActivateAsync();

            toggle.AllowBackgroundProcesses = !previous;
            var command = (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)toggle.ChangeAllowBackgroundProcessesCommand;
            await command.ExecuteAsync(null);

            Assert.Equal(!previous, settings.Get().AllowBackgroundProcesses);
            Assert.Contains("WinServiceSettingsGrpc.ChangeServiceStartType", command.ExecutionTask?.Exception?.GetBaseException().ToString());
        }
        finally
        {
            settings.Save(s => s.AllowBackgroundProcesses = previous);
        }
    }

    /// <summary>
    /// Job 2: with background processes not allowed (the General tab's switch off), the tray's Quit ends
    /// the app through the bootstrapper's quit, hooked as its start hooks it: the MQTT disconnect, the
    /// shutdown steps, then WPF's Application.Shutdown (no WPF application here: the quit fails there, on
    /// the stand-in for WPF's UI thread). The background-process step's stop reaches the started
    /// service's StopService, which stops the services through Windows' service control manager (advapi32,
    /// not on this machine: the call fails there, and the app logs the failure).
    /// </summary>
    [Fact]
    public async Task QuittingFromTheTrayStopsTheServicesWhenBackgroundProcessesAreNotAllowed()
    {
        var log = new LorbeRel.Tests.Service.LogRecorder();
        using var app = new App(b => b.RegisterInstance<Microsoft.Extensions.Logging.ILoggerProvider>(log));
        var settings = app.Container.Resolve<IAppSettingsManager>();
        var previous = settings.Get().AllowBackgroundProcesses;
        settings.Save(s => s.AllowBackgroundProcesses = false);
        try
        {
            var fields = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var bootstrapper = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LorbeRel.AppBootstrapper));
            typeof(LorbeRel.Configuration.Ioc.AutofacBootstrapping.AutofacBootstrapper).GetField("_melranexContainer", fields)!
                .SetValue(bootstrapper, new LorbeRel.Startup.MelranexContainer(app.Container));
            typeof(LorbeRel.AppBootstrapper).GetField("_applicationProxy", fields)!.SetValue(bootstrapper, new LorbeRel.Views.Launch.ApplicationProxy());
            typeof(LorbeRel.AppBootstrapper).GetMethod("HookEvents", fields)!.Invoke(bootstrapper, null);
            var quit = app.Container.Resolve<LorbeRel.Application.ViewModels.Tray.TrayPopupAppControlsViewModel>().ShutdownAppCommand;
            var uiThread = new UiThread();

            await uiThread.Run(() => quit.ExecuteAsync(null));

            Assert.IsType<NullReferenceException>(await uiThread.Thrown.Task.WaitAsync(TimeSpan.FromMinutes(1)));
            await IpcTestWait.For(() => log.Contains("WinServiceSettingsGrpc.StopService"));
        }
        finally
        {
            settings.Save(s => s.AllowBackgroundProcesses = previous);
        }
    }

    /// <summary>
    /// WPF's UI thread, to which the app's awaits post their continuations: here what is posted runs at
    /// once, and what it throws is kept.
    /// </summary>
    private sealed class UiThread : SynchronizationContext
    {
        public readonly TaskCompletionSource<Exception> Thrown = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task Run(Func<Task> action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                return action();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public override void Post(SendOrPostCallback d, object? state)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                d(state);
            }
            catch (Exception e)
            {
                Thrown.TrySetResult(e);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }

    /// <summary>
    /// Job 2: a trusted Wi-Fi network is read back into the Connection tab's list after the start's
    /// connection settings migration, and its row's untrust button (the tab view's command, with the
    /// row) removes it while not connected to it. The network is trusted
    /// through the manager the tab's "trust this Wi-Fi" calls: the Wi-Fi API stand-in reports no
    /// network to trust, and the confirmation is a WPF dialog.
    /// </summary>
    [Fact]
    public async Task ATrustedNetworkIsReadBackIntoTheConnectionTab()
    {
        using var app = Client();
        await app.Resolve<IEnumerable<IBeforeStartup>>().OfType<ConnectionSettingsMigration>().Single().OnBeforeStartup();
        var ssid = $"test-wifi-{Guid.NewGuid():N}";
        await app.Resolve<ITrustedWifiManager>().TrustWifi(new(ssid));

        var tab = app.Resolve<ConnectionSettingsViewModel>().TrustedWifiSettings;
        await ((Caliburn.Micro.IActivate)tab).ActivateAsync();
        Assert.Contains("DataContext.UntrustSelectedWifiCommand", CompiledView("src/views/settings/connection/trustedwifiview.baml"));
        await tab.UntrustSelectedWifiCommand.ExecuteAsync(Assert.Single(tab.TrustedNetworks, n => n.SSID == ssid));

        Assert.DoesNotContain(await app.Resolve<ITrustedWifiManager>().GetTrustedWifiNetworks(), w => w.SSID == ssid);
    }

    /// <summary>
    /// The machine moves straight from one Wi-Fi network to another (the network scanner reports each
    /// connect; the adapter and Windows' Wi-Fi API stand in): the trust status the manager announces
    /// names the network it is now on.
    /// </summary>
    [Fact]
    public async Task TheTrustStatusNamesTheWifiNetworkJustJoined()
    {
        EventHandler<LorbeRel.Core.Models.CurrentNetwork.NetworkChangedEventArgs>? networkChanged = null;
        var ssid = "home";
        using var app = Client(b =>
        {
            b.RegisterInstance(InterfaceFake.Of<INetworkScanner>((name, args) =>
            {
                if (name == "add_NetworkChanged") networkChanged += (EventHandler<LorbeRel.Core.Models.CurrentNetwork.NetworkChangedEventArgs>)args[0]!;
                return null;
            }));
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.CurrentNetwork.ICurrentNetwork>((name, _) => name == "get_IsConnectedToWifi" ? true : null));
            b.RegisterInstance(InterfaceFake.Of<global::Liberation.OS.Devices.Interfaces.INetworkInterfaceRepository>((name, _) =>
                name == "get_NetworkInterfaces" ? new System.Net.NetworkInformation.NetworkInterface[] { new WirelessAdapter() } : null));
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Infrastructure.WifiScanner.IWiFiScanner>((name, _) => name == "QueryInterfaceSsidCurrentConnection" ? ssid : null));
        });
        var announced = new List<string>();
        app.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Subscribe<LorbeRel.Core.Messages.TrustedWifi.TrustWifiChanged>((e, _) =>
        {
            lock (announced) announced.Add(e.SSID);
            return Task.CompletedTask;
        });
        app.Resolve<ITrustedWifiManager>();

        foreach (var (joined, count) in new[] { ("home", 1), ("office", 2) })
        {
            ssid = joined;
            networkChanged!(null, new(LorbeRel.Core.Models.CurrentNetwork.NetworkType.WiFi, LorbeRel.Core.Models.CurrentNetwork.NetworkState.Connected));
            await IpcTestWait.For(() => { lock (announced) return announced.Count == count; });
        }

        lock (announced) Assert.Equal(new[] { "home", "office" }, announced);
    }

    /// <summary>A wireless adapter that is up, as Windows lists it.</summary>
    private sealed class WirelessAdapter : System.Net.NetworkInformation.NetworkInterface
    {
        public override string Id => "{6b29fc40-ca47-1067-b31d-00dd010662da}";
        public override System.Net.NetworkInformation.NetworkInterfaceType NetworkInterfaceType => System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211;
        public override System.Net.NetworkInformation.OperationalStatus OperationalStatus => System.Net.NetworkInformation.OperationalStatus.Up;
    }

    /// <summary>
    /// Job 2: a custom DNS entry is stored from its slot's save only when it is an IPv4 address.
    /// </summary>
    [Fact]
    public async Task ACustomDnsEntryThatIsNotAnAddressIsRefused()
    {
        using var app = Client();
        var dns = app.Resolve<DnsSettingViewModel>();
        var manager = app.Resolve<IDnsSettingsManager>();
        var address = $"10.9.{Random.Shared.Next(256)}.{Random.Shared.Next(1, 255)}";

        dns.SaveDnsHosts(new DnsViewModel("not-an-ip", true, false, 0));
        dns.SaveDnsHosts(new DnsViewModel(address, true, false, 1));

        await IpcTestWait.For(() => manager.GetDnsHostList().Result.Contains(address));
        Assert.DoesNotContain("not-an-ip", await manager.GetDnsHostList());
    }

    /// <summary>
    /// Job 2: a General-tab value set through the registered IWriteableOptions&lt;AppSettings&gt; is read
    /// back at once and by the app after it restarts (the user's settings database).
    /// </summary>
    [Fact]
    public async Task AnAppSettingSetThroughTheWriteableOptionsIsReadBackAfterARestart()
    {
        bool minimized;
        using (var app = Client())
        {
            var options = app.Resolve<IWriteableOptions<AppSettings>>();
            minimized = !options.CurrentValue.StartMinimized;
            await options.Set(s => s.StartMinimized, minimized);
            Assert.Equal(minimized, options.CurrentValue.StartMinimized);
        }

        using var restarted = Client();
        Assert.Equal(minimized, restarted.Resolve<IWriteableOptions<AppSettings>>().CurrentValue.StartMinimized);
    }

    /// <summary>
    /// The text of a view compiled into the app (its BAML in LorbeRel.g.resources: bindings' paths
    /// are stored as UTF-8 strings); WPF can't load the view here.
    /// </summary>
    internal static string CompiledView(string name)
    {
        using var resources = new System.Resources.ResourceReader(typeof(LorbeRel.App).Assembly.GetManifestResourceStream("LorbeRel.g.resources")!);
        resources.GetResourceData(name, out _, out var data);
        return System.Text.Encoding.UTF8.GetString(data);
    }
}
