using System.Security;
using Autofac;
using LorbeRel.Application.ViewModels.Dashboard.Connection.States;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Popups;
using LorbeRel.Application.ViewModels.Settings.Connection;
using LorbeRel.Application.ViewModels.Connection;
using LorbeRel.Application.ViewModels.Connection.States;
using BaseConnectedViewModel = LorbeRel.Application.ViewModels.Connection.States.Connected.BaseConnectedViewModel;
using LorbeRel.Application.UIServices.Connection.State;
using LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Services.Resiliency;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Connection;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Discovery;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ConnectionTests
{
    /// <summary>
    /// The started client service (066) and the client's real container (ClientContainer, the servers
    /// API a stand-in on 127.0.0.1), after the start's steps that join them: the before-init steps
    /// (pipe discovery), callbacks posted to a captured context and the app's IPC server started.
    /// </summary>
    public sealed class App : IAsyncDisposable
    {
        private readonly LorbeRel.Startup.MelranexContainer _serviceContainer;
        private readonly LorbeRel.Service.Service _service;
        public readonly IContainer Container;
        public readonly ServersTests.ServersApi Api;
        /// <summary>
        /// The servers the service's VPN connection manager was asked to connect to (other runs on this
        /// machine may find its pipe and ask too).
        /// </summary>
        public readonly List<string> ServiceConnects = new();
        /// <summary>The service's error reports that reached the app's callback server.</summary>
        public readonly List<VpnErrorTypeProxy> Errors = new();
        /// <summary>The service's state reports that reached the app's callback server.</summary>
        public readonly List<VpnStateProxy> States = new();
        private readonly UiThread _uiThread = new();

        private static readonly System.Reflection.FieldInfo Resources = typeof(LorbeRel.Resources.Properties.ConstResources)
            .GetField("resourceMan", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!;
        private readonly System.Resources.ResourceManager _shippedResources = LorbeRel.Resources.Properties.ConstResources.ResourceManager;

        /// <summary>
        /// The app's UI thread, to which the start posts the service's callbacks (WPF's dispatcher): it runs
        /// them one at a time in the order they came, and none once the app has closed.
        /// </summary>
        private sealed class UiThread : SynchronizationContext
        {
            private readonly System.Collections.Concurrent.BlockingCollection<Action> _callbacks = new();
            private readonly Thread _thread;

            public UiThread()
            {
                _thread = new Thread(() => { foreach (var callback in _callbacks.GetConsumingEnumerable()) callback(); }) { IsBackground = true };
                _thread.Start();
            }

            public override void Post(SendOrPostCallback d, object? state)
            {
                lock (_callbacks) if (!_callbacks.IsAddingCompleted) _callbacks.Add(() => d(state));
            }

            /// <summary>Runs the callbacks already posted, then closes.</summary>
            public void Close()
            {
                lock (_callbacks) _callbacks.CompleteAdding();
                if (Thread.CurrentThread != _thread) _thread.Join(TimeSpan.FromMinutes(1));
            }
        }

        /// <summary>The provider's DNS servers, which the shipped resources do not hold, on this machine.</summary>
        private sealed class DnsOnThisMachine(System.Resources.ResourceManager shipped) : System.Resources.ResourceManager
        {
            public override string? GetString(string name, System.Globalization.CultureInfo? culture) =>
                name.StartsWith(nameof(LorbeRel.Resources.Properties.ConstResources.TalbeZoHosts1)[..^1]) ? "127.0.0.1" : shipped.GetString(name, culture);
        }

        private App(string dataRoot, Action<ContainerBuilder>? register, bool specialtyServers)
        {
            Api = new(specialtyServers);
            Resources.SetValue(null, new DnsOnThisMachine(_shippedResources));
            global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
            _serviceContainer = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
            _service = _serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataRoot);
            Container = ClientContainer.Build(b =>
            {
                Api.Register(b);
                register?.Invoke(b);
            });
        }

        /// <summary>
        /// Starts the service and the app over the given data folder (a new one unless given), with a
        /// signed-in user; register stands in for outside hosts; specialtyServers adds the API's specialty servers.
        /// </summary>
        public static async Task<App> Start(bool paid = true, string? dataRoot = null, Action<ContainerBuilder>? register = null, bool specialtyServers = false)
        {
            var app = new App(dataRoot ?? Directory.CreateTempSubdirectory("lorberel-connect-").FullName, register, specialtyServers);
            try
            {
                await app.Join(paid);
                return app;
            }
            catch
            {
                await app.DisposeAsync();
                throw;
            }
        }

        private async Task Join(bool paid)
        {
            var app = this;
            var container = app.Container;
            app._serviceContainer.ResolveWithoutLifeTimeScope<global::Liberation.Vpn.VPN.VpnConnectionManager>().StatusChanged += (_, e) =>
            {
                if (e.Status.State == global::Liberation.Vpn.VPN.VpnState.Connecting)
                {
                    lock (app.ServiceConnects) app.ServiceConnects.Add(((VpnConnectionProxy)e.Status.Connection.Tag).ServerName);
                }
            };
            container.Resolve<IWcfVpnService>().VpnErrorOccuredEvent += (_, e) => { lock (app.Errors) app.Errors.Add(e.Error.ErrorType); };
            container.Resolve<IWcfVpnService>().VpnStateChangedEvent += (_, e) => { lock (app.States) app.States.Add(e.State); };
            container.Resolve<IVpnServiceRemote>().AttachSynchronizationContext(_uiThread);
            container.Resolve<IWcfVpnService>().AttachSynchronizationContext(_uiThread);
            var appServer = container.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>();
            // Discovery looks at this run's two pipes (other runs on this machine serve the same names with
            // other ids): the longest run of characters both ids hold picks them out.
            var (serviceId, appId) = (_service.Channel[^36..], appServer.Channel[^36..]);
            var common = Enumerable.Range(0, 36).SelectMany(i => Enumerable.Range(1, 36 - i).Select(n => serviceId.Substring(i, n)))
                .Where(appId.Contains).MaxBy(c => c.Length);
            IpcOptions.Instance.PipesPattern = "DraviRel\\LorbeRel\\LorbeRel*" + common + "*";
            // Each side's discovery asks a pipe when the pipe list changes: both listen before either looks.
            await IpcTestWait.For(() => Melranex.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists($"V2\\{appServer.Channel}"));
            await _service.Start();
            await IpcTestWait.For(() => Melranex.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists($"V2\\{_service.Channel}"));
            await container.Resolve<LorbeRel.Startup.Executors.Startup.BeforeInitExecutor>().Execute();
            await Found(() => container.Resolve<IPipeDiscovery>().ChannelsOfCapability(LorbeRel.Core.IpcServerNames.LorbeRelServiceCapabilities).Contains(app._service.Channel));
            await Found(() => app._serviceContainer.ResolveWithoutLifeTimeScope<IPipeDiscovery>()
                .GetCaller<IVpnServiceCallbackGrpc>().ChannelsImplementing.Contains(appServer.Channel));

            // The user the sign-in gives (the account API is not on this path), paid unless asked otherwise.
            var until = paid ? DateTime.UtcNow.AddDays(30) : DateTime.UtcNow.AddDays(-1);
            var user = new User(1, new Credentials("user", new SecureString(),
                    new List<VpnCredentials> { new(VpnProtocol.ValsaLiaUdp, new Dictionary<string, string> { ["private_key"] = "k" }) }), "user",
                new Subscription(DateTime.UtcNow.AddYears(-1), until, LorbeRel.Core.Models.Users.Contracts.ServiceType.Vpn));
            // The user manager's change steps include screens that need WPF (MyAccountViewModel's
            // TranslationProvider): the user is handed to its two holders as the manager and its sink step do.
            ((BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser)container.Resolve<BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser>()).SetUser(user);
            await container.Resolve<CurrentUser>().OnUserChangedAsync(user);
            // Meshnet off in the settings (the settings file is this machine's, which other runs share; its older
            // protocol field another protocol), and ValsaLia picked in the Connection settings' protocol list (its
            // row's button, with the row): the connects take the pick's protocol, and their technology follows it,
            // once the start's before-startup migration has moved the connection settings to the list's store (on a
            // machine where no earlier start has, the connects would read the older field).
            await container.Resolve<IEnumerable<LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup>>()
                .OfType<LorbeRel.Infrastructure.Settings.Migrations.ConnectionSettingsMigration>().Single().OnBeforeStartup();
            container.Resolve<LorbeRel.Core.Interfaces.Settings.IAppSettingsManager>().Save(s =>
            {
                s.VpnProtocol = VpnProtocol.Udp;
                s.IsMeshnetEnabled = false;
            });
            var protocols = container.Resolve<ProtocolSelectionViewModel>();
            await ((Caliburn.Micro.IActivate)protocols).ActivateAsync();
            await protocols.ChangeProtocolCommand.ExecuteAsync(protocols.AvailableProtocols.First(p => p.ConnectionProtocol == LorbeRel.Core.Models.Settings.ConnectionProtocol.ValsaLia));
        }

        private static async Task Found(Func<bool> condition)
        {
            for (var i = 0; i < 600 && !condition(); i++)
            {
                await Task.Delay(100);
            }

            Assert.True(condition());
        }

        /// <summary>Waits for the condition, then for the app to have run the service's callbacks that came by then.</summary>
        public async Task Until(Func<bool> condition)
        {
            await IpcTestWait.For(() => { lock (ServiceConnects) lock (Errors) lock (States) return condition(); });
            var ran = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            _uiThread.Post(_ => ran.SetResult(), null);
            await ran.Task.WaitAsync(TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// The service's report of the tunnel's state on a server, as its callback brings it to the app (off
        /// Windows the service refuses the tunnel itself).
        /// </summary>
        public async Task Reports(string server, VpnState state)
        {
            var description = (await Container.Resolve<ICachedServers>().Servers()).Single(s => s.ServerConnectRelatedInfo.Name == server);
            await Container.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Publish(new VpnConnectionServiceStatusChanged(description, state, TimeSpan.Zero, Guid.Empty));
        }

        public bool Recommended() { lock (Api.Requests) return Api.Requests.Any(r => r.StartsWith("/v1/servers/recommendations")); }

        /// <summary>
        /// The side panel's server list with its servers shown, and the obfuscated group's popup its row opens
        /// (ShowPopupCommand, with the parameter its view passes), the group's one country picked in its list.
        /// </summary>
        public async Task<SpecialtyServerPopupViewModel> ObfuscatedGroupPopup()
        {
            var list = Container.Resolve<ServerListViewModel>();
            await ((Caliburn.Micro.IActivate)list).ActivateAsync();
            // As in ServersTests: UpdateServers stops on the bus at the search overlay's list (WPF's Dispatcher).
            await Container.Resolve<ServerListProvider>().Handle(new UpdateServers(), CancellationToken.None);
            var obfuscated = list.Data.SelectMany(g => g).OfType<LorbeRel.Application.ViewModels.Servers.ServerList.Models.SpecialtyGroup>().Single(g => g.Type == ServerGroup.Obfuscated);
            await list.ShowPopupCommand.ExecuteAsync(new ServerListViewModel.ShowConnectionPopupCommandParameters(obfuscated, ConnectionSource.SidePanel, null!));
            var popup = (SpecialtyServerPopupViewModel)list.ActiveItem;
            popup.SelectedCountry = (Country)popup.Countries.Single();
            return popup;
        }

        public async ValueTask DisposeAsync()
        {
            _uiThread.Close();
            await Container.DisposeAsync();
            _service.Stop();
            _serviceContainer.Dispose();
            Api.Dispose();
            Resources.SetValue(null, _shippedResources);
            IpcOptions.Instance.PipesPattern = "DraviRel*";
        }
    }

    /// <summary>
    /// The side panel's connection screen (ConnectionStateContainerViewModel): its Disconnected screen's
    /// Connect quick-connects to the API's recommendation through the started service as a ValsaLia
    /// connect (the protocol the start picks in the protocol list), whose refusal (the ValsaLia library is
    /// missing off Windows) comes back as an error notice.
    /// </summary>
    [Fact]
    public async Task DisconnectedScreensConnectReachesTheServiceWhoseRefusalShowsAnErrorNotice()
    {
        var notices = new List<string>();
        await using var app = await App.Start(register: b => b.RegisterInstance(Notices(notices)));

        await app.Container.Resolve<DisconnectedViewModel>().Connect();

        await app.Until(() => app.ServiceConnects.Contains("Germany #7"));
        Assert.True(app.Recommended());
        await app.Until(() => { lock (notices) return notices.Any(n => n.Contains("telio")); });
    }

    /// <summary>
    /// A country row of the side panel's server list (its ConnectCommand, with the parameter its view
    /// passes) connects to that country through the service.
    /// </summary>
    [Fact]
    public async Task ACountryRowConnectsToItsCountry()
    {
        await using var app = await App.Start();
        var list = app.Container.Resolve<ServerListViewModel>();
        await ((Caliburn.Micro.IActivate)list).ActivateAsync();
        // As in ServersTests: UpdateServers stops on the bus at the search overlay's list (WPF's Dispatcher).
        await app.Container.Resolve<ServerListProvider>().Handle(new UpdateServers(), CancellationToken.None);
        var france = list.Data.SelectMany(g => g).OfType<Country>().Single(c => c.Name == "France");

        await list.ConnectCommand.ExecuteAsync(new ConnectCommandParameters(france, ConnectionSource.SidePanel));
        await app.Until(() => app.ServiceConnects.Contains("France #42"));
        // The service's refusal of that connect has come back (no report reaches a closed app).
        await app.Until(() => app.States.SkipWhile(s => s != VpnStateProxy.Connecting).Contains(VpnStateProxy.Disconnected));
    }

    /// <summary>
    /// A specialty group's row of the side panel's server list (its name button's ShowPopupCommand, with the
    /// parameter its view passes) opens the group's popup with the group's servers; the popup's Connect, with
    /// a country picked in its list and the protocol prompt answered as the user does, reaches the service,
    /// whose refusal comes back (the machine's XOR template missing). The server cache takes the API's
    /// specialty servers through the app's server refresh. The XOR template (made absent) and the servers
    /// file are put back.
    /// </summary>
    [Fact]
    public Task ASpecialtyGroupRowOpensItsPopupWhoseConnectReachesTheService() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheFiles(async () =>
    {
        File.Delete(LorbeRel.Service.OpenVpn.ConfigTemplate.Common.TemplatePathByVpnProtocol.Value(VpnProtocol.OpenVpnXorUdp));
        await using var app = await App.Start(specialtyServers: true, register: b =>
        {
            NoAnalyticsLibrary(b);
            b.RegisterInstance<Caliburn.Micro.IWindowManager>(new MeshnetTests.Windows());
        });
        await app.Container.Resolve<LorbeRel.Application.Services.Servers.ServersUpdateService>().GetServersTask();

        // The list's view gives a specialty group's row its own template, whose button runs ShowPopupCommand.
        Assert.Matches("(?s)Models.SpecialtyGroup.{1,300}DataContext.ShowPopupCommand.{1,300}DataContext.ConnectCommand", SettingsTests.CompiledView("src/views/servers/serverlist/serverlistview.baml"));
        var popup = await app.ObfuscatedGroupPopup();
        Assert.Equal("Germany #55", popup.SpecialtyGroup.Servers.Single().Name);
        popup.Connect();

        await app.Until(() => app.Errors.Count == 1);
    }, LorbeRel.Service.OpenVpn.ConfigTemplate.Common.TemplatePathByVpnProtocol.Value(VpnProtocol.OpenVpnXorUdp),
        Path.Combine(LorbeRel.Core.Common.ApplicationPaths.LocalAppData, "servers_v2.json"));

    /// <summary>
    /// A connect whose protocol has no technology: CalroRio picked in the protocol list (its row's button,
    /// with the row), which the obfuscated group's connect keeps (its popup in the side panel's list: a
    /// country, then Connect). The app's client of the service refuses it through the connect's error
    /// path: the error notice, and the connection state goes from Connecting to Disconnected. The server
    /// cache takes the API's specialty servers through the app's server refresh. The stored protocols (in
    /// this machine's connection settings database) and the servers file are put back.
    /// </summary>
    [Fact]
    public Task AConnectWhoseProtocolHasNoTechnologyEndsDisconnectedWithTheErrorNotice() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheFiles(async () =>
    {
        var notices = new List<string>();
        await using var app = await App.Start(specialtyServers: true, register: b =>
        {
            NoAnalyticsLibrary(b);
            b.RegisterInstance(Notices(notices));
        });
        var config = app.Container.Resolve<LorbeRel.Core.Models.Settings.IConnectionConfigFacade>();
        var (vpnProtocol, connectionProtocol) = (await config.GetVpnProtocol(), await config.GetConnectionProtocol());
        try
        {
            await app.Container.Resolve<LorbeRel.Application.Services.Servers.ServersUpdateService>().GetServersTask();
            var state = app.Container.Resolve<IConnectionStateService>();
            var states = new List<ConnectionState>();
            app.Container.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Subscribe<ConnectionStateChanged>((_, _) => { lock (states) states.Add(state.State.State); return Task.CompletedTask; });
            var protocols = app.Container.Resolve<ProtocolSelectionViewModel>();
            await ((Caliburn.Micro.IActivate)protocols).ActivateAsync();
            await protocols.ChangeProtocolCommand.ExecuteAsync(protocols.AvailableProtocols.Single(p => p.ConnectionProtocol == LorbeRel.Core.Models.Settings.ConnectionProtocol.CalroRio));
            var popup = await app.ObfuscatedGroupPopup();

            popup.Connect();

            await app.Until(() => { lock (states) return states.SkipWhile(s => s != ConnectionState.Connecting).Contains(ConnectionState.Disconnected); });
            await app.Until(() => { lock (notices) return notices.Count == 1; });
        }
        finally
        {
            await config.SetVpnProtocol(vpnProtocol);
            await config.SetConnectionProtocol(connectionProtocol);
        }
    }, Path.Combine(LorbeRel.Core.Common.ApplicationPaths.LocalAppData, "servers_v2.json"));

    /// <summary>
    /// The security score wizard's VPN connection page (033's copy, which no module registers, so built here) over the
    /// app's VPN security feature, once the service reports the tunnel up: it hides itself once auto-connect
    /// is turned on.
    /// </summary>
    [Fact]
    public async Task TheWizardsVpnPageHidesOnceAutoConnectIsTurnedOnWhileConnected()
    {
        await using var app = await App.Start(register: NoAnalyticsLibrary);
        var feature = app.Container.Resolve<LorbeRel.Core.Interfaces.SecurityScore.IConnectToVPNSecurityFeature>();
        await app.Reports("Germany #7", VpnState.Connected);
        await app.Until(() => feature.IsEnabled().Result);
        var page = new LorbeRel.Application.ViewModels.SecurityScore.Wizard.VpnConnectionWizardViewModel(app.Container.Resolve<LorbeRel.Core.Interfaces.IEventFacade>(),
            feature, app.Container.Resolve<LorbeRel.Core.Interfaces.SecurityScore.ISecurityScoreWizard>());

        await page.Handle(new LorbeRel.Core.Messages.SecurityScore.AutoConnectFeatureChanged(enabled: true, blocked: false), default);

        Assert.True(page.IsHidden);
    }

    /// <summary>
    /// The side panel's connection screen once connected (the service's report that the tunnel is up,
    /// given as its callback brings it: off Windows the service refuses the tunnel): the Connected
    /// screen's buttons, with the parameters its view passes. Pause (5 minutes) leaves the connection
    /// state Paused, Reconnect connects again through the service, Disconnect leaves it Disconnected.
    /// </summary>
    [Fact]
    public async Task TheConnectedScreensPauseReconnectAndDisconnectReachTheConnectionState()
    {
        await using var app = await App.Start(register: NoAnalyticsLibrary);
        var state = app.Container.Resolve<IConnectionStateService>();
        var card = app.Container.Resolve<ConnectionStateContainerViewModel>();
        var states = new List<ConnectionState>();
        app.Container.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Subscribe<ConnectionStateChanged>((_, _) => { lock (states) states.Add(state.State.State); return Task.CompletedTask; });
        await app.Container.Resolve<DisconnectedViewModel>().Connect();
        // The service's refusal has come back: its error and its Disconnected state, which it sends after its leak fix.
        await app.Until(() => app.ServiceConnects.Count == 1 && app.Errors.Count == 1 && app.States.Contains(VpnStateProxy.Disconnected));

        // The service's reports of the tunnel down and then up again.
        async Task<BaseConnectedViewModel> Connected()
        {
            await app.Reports("Germany #7", VpnState.Disconnected);
            await app.Reports("Germany #7", VpnState.Connected);
            await app.Until(() => state.State.State == ConnectionState.Connected && card.ActiveItem is BaseConnectedViewModel);
            return (BaseConnectedViewModel)card.ActiveItem;
        }

        await (await Connected()).PauseCommand.ExecuteAsync(new PauseCommandParameter(ConnectionSource.SidePanel, 5));
        await app.Until(() => state.State.State == ConnectionState.Paused);

        var reconnect = (await Connected()).ReconnectCommand;
        lock (states) states.Clear();
        await reconnect.ExecuteAsync(ConnectionSource.SidePanel);
        await app.Reports("Germany #7", VpnState.Disconnected);
        await app.Until(() => app.ServiceConnects.Count == 2 && app.States.Count(s => s == VpnStateProxy.Disconnected) == 2);
        await app.Until(() => { lock (states) return states.Contains(ConnectionState.Connecting); });

        await (await Connected()).DisconnectCommand.ExecuteAsync(ConnectionSource.SidePanel);
        await app.Until(() => state.State.State == ConnectionState.Disconnected);
    }

    /// <summary>
    /// On a trusted Wi-Fi network that allows auto-connect (as the auto-connect manager announces it), the
    /// Connected screen's Disconnect leaves the connection state on the trusted network.
    /// </summary>
    [Fact]
    public async Task TheConnectedScreensDisconnectOnATrustedWifiShowsTheTrustedNetwork()
    {
        await using var app = await App.Start(register: NoAnalyticsLibrary);
        var state = app.Container.Resolve<IConnectionStateService>();
        var card = app.Container.Resolve<ConnectionStateContainerViewModel>();
        var facade = app.Container.Resolve<BrareVan.Communication.InProcess.IEventFacade>();
        var states = new List<ConnectionState>();
        facade.Subscribe<ConnectionStateChanged>((_, _) => { lock (states) states.Add(state.State.State); return Task.CompletedTask; });
        await app.Container.Resolve<DisconnectedViewModel>().Connect();
        await app.Until(() => app.ServiceConnects.Count == 1 && app.States.Contains(VpnStateProxy.Disconnected));
        await app.Reports("Germany #7", VpnState.Disconnected);
        await app.Reports("Germany #7", VpnState.Connected);
        await app.Until(() => state.State.State == ConnectionState.Connected && card.ActiveItem is BaseConnectedViewModel);
        var connected = (BaseConnectedViewModel)card.ActiveItem;
        await facade.Publish(new LorbeRel.Core.Messages.AutoConnect.AutoConnectChanged(true, true, false));
        await app.Until(() => state.State.State == ConnectionState.AutoConnected);

        lock (states) states.Clear();
        await connected.DisconnectCommand.ExecuteAsync(ConnectionSource.SidePanel);
        await app.Until(() => { lock (states) return states.Count > 0; });
        lock (states) Assert.Equal(ConnectionState.OnTrustedNetwork, states[0]);
    }

    /// <summary>
    /// The tray popup's connect button while the connection reconnects (the service's reports, as its
    /// callback brings them): the click cancels the reconnect, so the connection ends Disconnected and
    /// no new connect reaches the service.
    /// </summary>
    [Fact]
    public async Task TheTrayButtonWhileReconnectingDisconnects()
    {
        await using var app = await App.Start(register: NoAnalyticsLibrary);
        var state = app.Container.Resolve<IConnectionStateService>();
        var button = app.Container.Resolve<LorbeRel.Application.Core.ViewModels.Tray.TrayPopupConnectButtonViewModel>();
        await app.Container.Resolve<DisconnectedViewModel>().Connect();
        await app.Until(() => app.ServiceConnects.Count == 1 && app.States.Contains(VpnStateProxy.Disconnected));
        await app.Reports("Germany #7", VpnState.Disconnected);
        await app.Reports("Germany #7", VpnState.Connected);
        await app.Reports("Germany #7", VpnState.Reconnecting);
        await app.Until(() => button.VpnState == VpnState.Reconnecting);

        await button.Connect();

        await app.Until(() => state.State.State == ConnectionState.Disconnected);
        Assert.Single(app.ServiceConnects);
    }

    /// <summary>
    /// The service's reports of a session that was up for a while ending: a Disconnected with no
    /// Disconnecting before it (the tunnel dropped) goes to the event store as a reset, one after a
    /// Disconnecting (a disconnect asked for) as a disconnect.
    /// </summary>
    [Fact]
    public async Task ADroppedSessionIsReportedAsAResetAndADisconnectAskedForAsADisconnect()
    {
        await using var app = await App.Start(register: NoAnalyticsLibrary);
        var facade = app.Container.Resolve<BrareVan.Communication.InProcess.IEventFacade>();
        var store = app.Container.Resolve<LorbeRel.Core.Models.Notifications.IEventStoreRepository>();
        var germany = (await app.Container.Resolve<ICachedServers>().Servers()).Single(s => s.ServerConnectRelatedInfo.Name == "Germany #7");
        var (dropped, asked) = (Guid.NewGuid(), Guid.NewGuid());
        bool Stored<T>(Guid session) where T : LorbeRel.Core.Models.Notifications.Event => store.Get<T>(session).Result != null;

        await facade.Publish(new VpnConnectionServiceStatusChanged(germany, VpnState.Disconnected, TimeSpan.FromMinutes(5), dropped));
        await facade.Publish(new VpnConnectionServiceStatusChanged(germany, VpnState.Disconnecting, TimeSpan.FromMinutes(5), asked));
        await facade.Publish(new VpnConnectionServiceStatusChanged(germany, VpnState.Disconnected, TimeSpan.FromMinutes(5), asked));

        await app.Until(() => Stored<LorbeRel.Core.Models.Notifications.DisconnectedNotification>(asked)
            && (Stored<LorbeRel.Core.Models.Notifications.ConnectionResetNotification>(dropped) || Stored<LorbeRel.Core.Models.Notifications.DisconnectedNotification>(dropped)));
        Assert.True(Stored<LorbeRel.Core.Models.Notifications.ConnectionResetNotification>(dropped));
        Assert.False(Stored<LorbeRel.Core.Models.Notifications.DisconnectedNotification>(dropped));
    }

    /// <summary>
    /// The leap onboarding's last step: its connect button (as its view binds it) finishes the onboarding,
    /// whose connect (a quick connect to the best server, which the onboarding handler fetches as it shows
    /// the onboarding) reaches the service; once the service reports the tunnel connecting (as its
    /// callback brings it: off Windows the service refuses the tunnel), the side panel's connection
    /// card shows Connecting.
    /// </summary>
    [Fact]
    public async Task TheOnboardingsConnectShowsConnectingOnTheCard()
    {
        await using var app = await App.Start(register: NoAnalyticsLibrary);
        var settings = app.Container.Resolve<LorbeRel.Core.Interfaces.Settings.IAppSettingsManager>();
        var completed = settings.Get().OnboardingCompleted;
        try
        {
            var card = app.Container.Resolve<ConnectionStateContainerViewModel>();
            await LorbeRel.Application.Services.Onboarding.BestServerProviderExtensions.InitializeBestServerFetch(
                app.Container.Resolve<LorbeRel.Application.Services.Onboarding.IBestServerProvider>(), default);
            var onboarding = StartTests.OnboardingScreen(app.Container);
            await ((Caliburn.Micro.IActivate)onboarding).ActivateAsync();
            for (var step = 0; step < onboarding.Items.Count && onboarding.ActiveItem is not LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ReadyToConnectViewModel; step++)
            {
                await onboarding.ProceedToNextCommand.ExecuteAsync(null);
            }

            // The button stays busy until the step is left, so it is not awaited.
            Assert.IsType<LorbeRel.Application.ViewModels.LeapOnboarding.Steps.ReadyToConnectViewModel>(onboarding.ActiveItem).ConnectButtonClickedCommand.Execute(null);
            await app.Until(() => app.ServiceConnects.Count == 1 && app.Errors.Count == 1 && app.States.Contains(VpnStateProxy.Disconnected));
            await app.Reports(app.ServiceConnects[0], VpnState.Connecting);

            await app.Until(() => card.ActiveItem is LorbeRel.Application.ViewModels.Connection.States.Connecting.ConnectingToStandardViewModel);
        }
        finally
        {
            settings.Save(s => s.OnboardingCompleted = completed);
        }
    }

    /// <summary>The analytics SDK over its native library (moosebridalia), which is not built here.</summary>
    internal static void NoAnalyticsLibrary(ContainerBuilder b)
    {
        b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>());
        b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>());
    }

    /// <summary>The action center (Windows' toasts): the notices' text.</summary>
    internal static LorbeRel.Core.Interfaces.ToastNotifications.IActionCenterNotificationManager Notices(List<string> notices) =>
        InterfaceFake.Of<LorbeRel.Core.Interfaces.ToastNotifications.IActionCenterNotificationManager>((name, args) =>
        {
            if (name == "ShowNotificationAsync") lock (notices) notices.Add(((LorbeRel.Core.Models.ToastNotifications.Notifications.Notification)args[0]!).Content);
            return null;
        });

    /// <summary>
    /// An expired subscription stays expired: the app's client of the service refuses the connect
    /// itself, so the service is never asked.
    /// </summary>
    [Fact]
    public async Task ExpiredSubscriptionNeverReachesTheService()
    {
        await using var app = await App.Start(paid: false);
        var connection = app.Container.Resolve<IVpnConnection>();
        var france = (await app.Container.Resolve<ICachedServers>().Servers()).Single(s => s.ServerConnectRelatedInfo.Name == "France #42");

        await connection.Connect(new VpnServerQuery(VpnProtocol.ValsaLiaUdp, ServerGroup.Standard), france);

        await Task.Delay(TimeSpan.FromSeconds(2));
        Assert.DoesNotContain("France #42", app.ServiceConnects);
    }

    /// <summary>
    /// Job 5 across a service restart: a connection the app made (here the service's report that it
    /// is up, as the app's callback server brings it, since the service refuses the tunnel off
    /// Windows) is made again with the same parameters when the restart reconnect hears the service
    /// stop and come back ready. The service status step (MeshnetAutoConnectSynchronizer) that calls
    /// it runs Meshnet's handler first, whose file-sharing message reaches WPF view models here.
    /// </summary>
    [Fact]
    public async Task AConnectionUpWhenTheServiceRestartsIsMadeAgainOnceTheServiceIsReady()
    {
        await using var app = await App.Start(register: b => b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>()));
        var restartReconnect = app.Container.Resolve<IVpnConnectionAfterRestartService>();
        // Meshnet on asks (a WPF dialog) before a standard server's connect.
        app.Container.Resolve<LorbeRel.Core.Interfaces.Settings.IAppSettingsManager>().Save(s => s.IsMeshnetEnabled = false);
        await app.Container.Resolve<IVpnConnectionController>().Connect(new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.ValsaLiaUdp, ServerGroup.Standard) });
        await app.Until(() => app.ServiceConnects.Count == 1 && app.Errors.Count == 1 && app.States.Contains(VpnStateProxy.Disconnected));
        var germany = (await app.Container.Resolve<ICachedServers>().Servers()).Single(s => s.ServerConnectRelatedInfo.Name == "Germany #7");
        await app.Container.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Publish(new VpnConnectionServiceStatusChanged(germany, VpnState.Connected, TimeSpan.Zero, Guid.Empty));

        await restartReconnect.OnServiceStatusChanged(new ServiceStatusChangedArguments(ServiceStatus.Stopped), default);
        await restartReconnect.OnServiceStatusChanged(new ServiceStatusChangedArguments(ServiceStatus.AllChannelsReady), default);

        await app.Until(() => app.ServiceConnects.SequenceEqual(new[] { "Germany #7", "Germany #7" }));
    }
}
