using System.Security;
using AutoMapper;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Settings;
using LorbeRel.Application.Core.Services.UiStates;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.Core.Services.Vpn;
using LorbeRel.Application.Core.ViewModels.SidePanel.Connection;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.ServerPicker;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Infrastructure.Windows.Affiliates;
using LorbeRel.Infrastructure.Windows.Settings;
using Microsoft.Extensions.Logging.Abstractions;
using ConnectionType = LorbeRel.Core.Models.UiStates.ConnectionType;

namespace LorbeRel.Tests.Application;

public class ConnectionTests
{
    // The client of the background VPN service (its IPC pipe): records what the app asks of it.
    public sealed class ServiceClient : IVpnConnectionService
    {
        public readonly List<VpnConnectionSettings> Connects = new();
        public int Disconnects;

        public Task Connect(VpnConnectionSettings settings, Guid connectionId, CancellationToken ct = default)
        {
            Connects.Add(settings);
            return Task.CompletedTask;
        }

        public Task Disconnect()
        {
            Disconnects++;
            return Task.CompletedTask;
        }

        public VpnConnectionStatus Current = VpnConnectionStatus.BuildEmptyStatus();

        public Task<VpnConnectionStatus> Status(bool periodicCheck = false) => Task.FromResult(Current);
        public Task<VpnConnectionStatus> GetConnectionStatus() => Status();
        public void NotifyAdditionalState(VpnState vpnState) { }
        public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct) => Task.CompletedTask;
    }

    // The recommendations API: answers every query with the given server.
    public sealed class RemoteServers(ServerDescription best) : IRemoteServerRequester
    {
        public readonly List<VpnServerQuery> Queries = new();

        public Task<ApiRecommendedServerDescriptions> GetBestServers(VpnServerQuery query, int count, CancellationToken cts = default)
        {
            Queries.Add(query);
            return Task.FromResult(new ApiRecommendedServerDescriptions { RecommendationId = Guid.NewGuid(), ServerDescriptionList = new[] { best } });
        }

        public Task<ServerDescription> GetServerById(int id, CancellationToken cts = default) => Task.FromResult(best);
    }

    // The app's UI-thread event aggregator (WPF dispatcher in the app): delivers to the given handlers.
    public sealed class UiEvents : IEventFacade
    {
        public readonly List<object> Handlers = new();

        public void Publish(object message) => Deliver(message).GetAwaiter().GetResult();

        private async Task Deliver(object message)
        {
            foreach (var handler in Handlers.ToList())
            {
                foreach (var i in handler.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GenericTypeArguments[0].IsInstanceOfType(message)))
                {
                    var method = i.GetGenericTypeDefinition() == typeof(IHandle<>) ? i.GetMethod("HandleAsync")
                        : i.GetGenericTypeDefinition() == typeof(BrareVan.Communication.InProcess.IEventHandler<>) ? i.GetMethod("Handle") : null;
                    if (method != null) await (Task)method.Invoke(handler, new[] { message, CancellationToken.None })!;
                }
            }
        }

        public Task Publish<T>(T @event, CancellationToken token = default) where T : Core.Interfaces.Messaging.IEvent => Deliver(@event!);
        public Task PublishOnUIThreadAsync<T>(T message, CancellationToken token = default) where T : BrareVan.Communication.InProcess.IBaseEvent => Deliver(message!);
        public Task PublishAsync<T>(T @event, CancellationToken token = default) where T : Core.Interfaces.Messaging.IBaseEvent => Deliver(@event!);
        public Task PublishAfter<T, C>(Func<T, bool> condition, C continuation = default!) where T : Core.Interfaces.Messaging.IBaseEvent where C : Core.Interfaces.Messaging.IBaseEvent => Task.CompletedTask;
        public void Subscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler) where TNotification : class, Core.Interfaces.Messaging.IBaseEvent { }
        public void Unsubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler) where TNotification : class, Core.Interfaces.Messaging.IBaseEvent { }
        public void Subscribe(object subscriber) => Handlers.Add(subscriber);
        public void Unsubscribe(object subscriber) => Handlers.Remove(subscriber);
        public Task PublishOnBackgroundThreadAsync(object message) => Deliver(message);
        public Task PublishOnConnectionError(Func<Task> action) => action();
        Task BrareVan.Communication.InProcess.IEventFacade.Publish<T>(T @event, CancellationToken token) => Deliver(@event!);
        Task BrareVan.Communication.InProcess.IEventFacade.PublishAsync<T>(T @event, CancellationToken token) => Deliver(@event!);
        void BrareVan.Communication.InProcess.IEventFacade.PublishAndForget<T>(T @event, CancellationToken token) => Publish(@event!);
        Task BrareVan.Communication.InProcess.IEventFacade.PublishAfter<T, C>(Func<T, bool> condition, C continuation) => Task.CompletedTask;
        void BrareVan.Communication.InProcess.IEventFacade.Subscribe<T>(Func<T, CancellationToken, Task> handler, SynchronizationContext synchronizationContext) { }
        void BrareVan.Communication.InProcess.IEventFacade.Unsubscribe<T>(Func<T, CancellationToken, Task> handler) { }
    }

    // ConnectionCompatibilityService (067) is not built in the group: this stand-in keeps its
    // subscription rule (only an active VPN subscription may connect) and the group's protocol.
    public sealed class Compatibility(CurrentUser user) : IConnectionCompatibilityService
    {
        public Task<bool> ResolveConnectionCompatibilites(ServerGroup serverGroup, bool snooze) => Task.FromResult(user.User().IsVpnSubscriptionActive());
        public VpnProtocol ResolveConnectionProtocol(ServerGroup serverGroup) => serverGroup.ServerGroupToProtocols()[0];
        public Task ResolveFeatureTurnOffByDialogs() => Task.CompletedTask;
    }

    public sealed class NoAnalytics : IConnectionAnalyticService, IMessagingBus, ILoggerQueue, IDnsHosts, IMeshnetDnsHosts, IAutoConnectResolver
    {
        public Task RaiseConnectionIntentAnalytics(UiConnectParameters connectParameters) => Task.CompletedTask;
        public Task RaiseEvent<T>(T @event) where T : Core.Models.Notifications.Event => Task.CompletedTask;
        public Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = default) where T : Core.Models.Notifications.Event => Task.CompletedTask;
        public Task RaiseEvent<T>(T @event, Core.Models.Notifications.EventSessionIdSource source, Guid connectionSessionID = default) where T : Core.Models.Notifications.Event => Task.CompletedTask;
        public global::Liberation.Vpn.Utilities.FixedQueue<string> MessagesQueue { get; } = new(10);
        public void Enqueue(string logMessage) { }
        public string GetLogLines() => string.Empty;
        public Task<IReadOnlyList<string>> Addresses(bool isOpenVpn = false) => Task.FromResult<IReadOnlyList<string>>(new[] { "10.0.0.1" });
        public Task<bool> ShouldAutoConnect() => Task.FromResult(false);
        public Task<bool> ShouldUntrustWifi() => Task.FromResult(false);
        public Task<bool> IsNetworkAutoConnectable() => Task.FromResult(false);
    }

    public sealed class App
    {
        public readonly ServiceClient Service = new();
        public readonly UiEvents Events = new();
        public readonly CurrentUser User = new();
        public readonly RemoteServers Remote = new(Server(7, "de7", 81));
        public readonly AppSettingsManager Settings;
        public readonly UiVpnConnection Ui;
        public readonly VpnConnection Vpn;
        public readonly ConnectionIconViewModel Shown;

        public App(bool paid = true)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            var mapper = new MapperConfiguration(cfg => cfg.AddProfile(new SettingsProfile())).CreateMapper();
            Settings = new AppSettingsManager(new NetApplicationSettingsRepository(mapper, new WindowsApp.Properties.Settings(),
                new MigrationHelper(), new AffiliatesRepository(), new SettingsBackupManager(new FileIO(), new ConfigurationFileProvider()), () => { }));
            // A billing stand-in answers unpaid unless the test sets otherwise.
            var until = paid ? DateTime.UtcNow.AddDays(30) : DateTime.UtcNow.AddDays(-1);
            User.OnUserChangedAsync(new User(1, new Credentials("user", new SecureString()), "user",
                new Subscription(DateTime.UtcNow.AddYears(-1), until, Core.Models.Users.Contracts.ServiceType.Vpn))).Wait();
            var none = new NoAnalytics();
            var cache = new CachedServers(new ServersTests.ServerListApi(Chosen), null!);
            var picker = new ServerPicker(Remote, new PCAServerPicker(cache), NullLogger<ServerPicker>.Instance);
            Vpn = new VpnConnection(Service, Events, new VpnConnectionSettingsProvider(Settings, User, none, none), picker, none);
            Ui = new UiVpnConnection(Service, Events, Vpn, Settings, none, none, picker, none, new Compatibility(User), none);
            Shown = new ConnectionIconViewModel(Events, null!, User);
            Events.Handlers.AddRange(new object[] { Vpn, Ui, Shown });
        }

        // The background service reports a state for the connection it made.
        public Task ServiceReports(VpnState state, ServerDescription server)
        {
            Service.Current = new VpnConnectionStatus(state, server, Guid.NewGuid());
            return Events.Publish(new VpnConnectionServiceStatusChanged(server, state, TimeSpan.Zero, Service.Current.ConnectionId));
        }
    }

    public static readonly ServerDescription Chosen = Server(42, "fr42", 74);

    public static ServerDescription Server(int id, string name, int countryId) =>
        new(new ServerConnectRelatedInfo(id, name, "10.1.1." + id, "key", Array.Empty<VpnCredentials>()),
            new MetaData("Country", countryId, "cc", Array.Empty<ServerGroup>(), 10, new Coordinates(0, 0), "City", 1, "1", new[] { VpnProtocol.Udp }));

    [Fact]
    public async Task QuickConnectGoesToTheServiceAndTheShownStateFollowsItUntilDisconnect()
    {
        var app = new App();

        await app.Ui.QuickConnectAsync("tray");

        var sent = Assert.Single(app.Service.Connects);
        Assert.Equal("de7", sent.ServerDescription.ServerConnectRelatedInfo.Name);
        Assert.Null(Assert.Single(app.Remote.Queries).CountryId);
        Assert.Equal(ConnectionState.Connecting, app.Shown.VpnState);
        Assert.Equal(ConnectionType.QuickConnect, app.Settings.Get().ConnectionType);

        await app.ServiceReports(VpnState.Connected, sent.ServerDescription);
        Assert.Equal(ConnectionState.Connected, app.Shown.VpnState);
        Assert.True(app.Ui.IsActive());

        await app.Ui.QuickConnectAsync("tray");
        Assert.Single(app.Service.Connects);

        await app.Ui.Disconnect();
        Assert.Equal(1, app.Service.Disconnects);
        await app.ServiceReports(VpnState.Disconnected, sent.ServerDescription);
        Assert.Equal(ConnectionState.Disconnected, app.Shown.VpnState);
        Assert.False(app.Ui.IsActive());
    }

    [Fact]
    public async Task ChosenCountryIsAskedForAndChosenServerIsConnectedDirectly()
    {
        var app = new App();

        await app.Ui.Connect(new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.Udp, ServerGroup.Standard, countryId: 81) });
        Assert.Equal(81, Assert.Single(app.Remote.Queries).CountryId);
        Assert.Equal(ConnectionType.CountryBased, app.Settings.Get().ConnectionType);

        await app.Ui.Connect(new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.Udp, ServerGroup.Standard), DirectServerToConnect = Chosen });
        Assert.Single(app.Remote.Queries);
        Assert.Equal("fr42", app.Service.Connects[1].ServerDescription.ServerConnectRelatedInfo.Name);
        Assert.Equal(ConnectionType.CountryBasedSpecific, app.Settings.Get().ConnectionType);
    }

    [Fact]
    public async Task ReconnectReturnsToTheChosenServerAndThenToTheChosenCountry()
    {
        var app = new App();
        var reconnection = new ReconnectionManager(app.Settings, app.Service, app.Ui);
        await app.Ui.Connect(new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.Udp, ServerGroup.Standard), DirectServerToConnect = Chosen });
        await app.ServiceReports(VpnState.Connected, Chosen);

        await reconnection.ReconnectToPreviousServer();
        Assert.Equal(new[] { "fr42", "fr42" }, app.Service.Connects.Select(c => c.ServerDescription.ServerConnectRelatedInfo.Name));
        Assert.Empty(app.Remote.Queries);

        await app.Ui.Connect(new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.Udp, ServerGroup.Standard, countryId: 81) });
        await app.ServiceReports(VpnState.Connected, app.Service.Connects[2].ServerDescription);
        await reconnection.ReconnectToPreviousServer();
        Assert.Equal(new int?[] { 81, 81 }, app.Remote.Queries.Select(q => q.CountryId));
        Assert.Equal(4, app.Service.Connects.Count);
    }

    [Fact]
    public async Task ExpiredSubscriptionNeverReachesTheService()
    {
        var app = new App(paid: false);

        await app.Ui.QuickConnectAsync("quick_connect");

        Assert.Empty(app.Service.Connects);
        Assert.Empty(app.Remote.Queries);
    }

    /// <summary>
    /// Job 5: what the started client service reports of a connect reaches the app's WcfVpnService (the
    /// events VpnConnectionService follows) through the app's own IPC server, which the service's
    /// discovery finds. Off Windows the ValsaLia library is missing, so the service reports the library not found (an Unknown error to the app).
    /// </summary>
    [Fact]
    public async Task ServiceReportsOfAConnectReachTheAppOnThePipeTheServiceDiscovers()
    {
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        using var serviceContainer = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        // Discovery looks at this test's app pipe only (the app's name as the app module gives it), from its first look:
        // another process's pipe that does not answer holds each look for the client's connect timeout.
        var appChannel = "DraviRel\\LorbeRel\\LorbeRelApp_" + Guid.NewGuid();
        Melranex.Communication.Ipc.Annotations.IpcOptions.Instance.PipesPattern = appChannel;
        await service.Start();
        try
        {
            var builder = new Autofac.ContainerBuilder();
            Autofac.ModuleRegistrationExtensions.RegisterModule<LorbeRel.Configuration.Ioc.GrpcClientModule>(builder);
            Autofac.ModuleRegistrationExtensions.RegisterModule<Melranex.Communication.Ipc.Discovery.IpcDiscoveryModule>(builder);
            Autofac.RegistrationExtensions.RegisterInstance(builder, InterfaceFake.Of<LorbeRel.Core.Interfaces.Resiliency.IServiceController>());
            Autofac.RegistrationExtensions.RegisterType<LorbeRel.Infrastructure.Windows.Vpn.WCFService.WcfVpnService>(builder)
                .As<IWcfVpnService>().As<Melranex.Communication.Ipc.Annotations.IGrpcServiceBuilder>().SingleInstance();
            Melranex.Communication.Ipc.AutoFac.IpcServerRegistrationExtensions.BuildIpcServer(builder, appChannel, "", "LorbeRelApp");
            using var app = builder.Build();
            var wcfVpnService = Autofac.ResolutionExtensions.Resolve<IWcfVpnService>(app);
            var states = new List<LorbeRel.Core.Models.VpnProxy.VpnStateProxy>();
            var errors = new List<LorbeRel.Core.Models.VpnProxy.VpnErrorTypeProxy>();
            wcfVpnService.VpnStateChangedEvent += (_, e) => { lock (states) states.Add(e.State); };
            wcfVpnService.VpnErrorOccuredEvent += (_, e) => { lock (errors) errors.Add(e.Error.ErrorType); };
            // What the start does: callbacks are posted to the captured context, then the app's server starts.
            wcfVpnService.AttachSynchronizationContext(new SynchronizationContext());
            var appServer = Autofac.ResolutionExtensions.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>(app);
            // The service's discovery finds the app's pipe by the callback type it serves.
            await LorbeRel.Tests.Ipc.IpcTestWait.For(() => serviceContainer.ResolveWithoutLifeTimeScope<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>()
                .GetCaller<LorbeRel.Core.Models.VpnProxy.IVpnServiceCallbackGrpc>().ChannelsImplementing.Contains(appServer.Channel));

            await serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.VpnService.VpnConnectionManagerGrpc>().Connect(new LorbeRel.Core.Models.VpnProxy.VpnConnectionProxy
            {
                ServerIp = "192.0.2.10",
                VpnProtocol = LorbeRel.Core.Models.VpnProxy.VpnProtocolProxy.ValsaLiaUdp,
                DnsHosts = ["192.0.2.53"],
                VpnCredentials = [new VpnCredentials(VpnProtocol.ValsaLiaUdp, new Dictionary<string, string> { ["private_key"] = "k", ["public_key"] = "p" })]
            });

            await LorbeRel.Tests.Ipc.IpcTestWait.For(() => { lock (errors) return errors.Count == 1; });
            Assert.Equal(LorbeRel.Core.Models.VpnProxy.VpnErrorTypeProxy.Unknown, errors[0]);
            await LorbeRel.Tests.Ipc.IpcTestWait.For(() => { lock (states) return states.LastOrDefault() == LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Disconnected; });
        }
        finally
        {
            service.Stop();
        }
    }
}
