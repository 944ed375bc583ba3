using System.Security;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.UIServices.Connection.State;
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;
using LorbeRel.Infrastructure.ServerPicker;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Discovery;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ConnectionTests
{
    // The recommendations API: answers every query with the given server.
    // The recommendations API: answers every query with the given server (once Answer is set, when
    // the test holds it back).
    public sealed class RemoteServers(ServerDescription best) : IRemoteServerRequester
    {
        public readonly List<VpnServerQuery> Queries = new();
        public TaskCompletionSource? Answer;

        public async Task<ApiRecommendedServerDescriptions> GetBestServers(VpnServerQuery query, int count, CancellationToken cts = default)
        {
            lock (Queries) Queries.Add(query);
            if (Answer != null)
            {
                await Answer.Task.WaitAsync(cts);
            }

            return new ApiRecommendedServerDescriptions { RecommendationId = Guid.NewGuid(), ServerDescriptionList = new[] { best } };
        }

        public Task<ServerDescription> GetServerById(int id, CancellationToken cts = default) => Task.FromResult(best);
    }

    /// <summary>
    /// The app's EventFacade (030) publishes UI-thread events through the WPF dispatcher, which does not
    /// run here: the same in-process bus and Caliburn aggregator, published on the calling thread.
    /// </summary>
    public sealed class UiEvents(BrareVan.Communication.InProcess.IEventFacade? bus = null) : LorbeRel.Core.Interfaces.IEventFacade
    {
        private readonly BrareVan.Communication.InProcess.IEventFacade _bus = bus ?? new InProcessEventFacade();
        private readonly Caliburn.Micro.EventAggregator _aggregator = new();

        private async Task Both(object message, CancellationToken token = default)
        {
            if (message is IBaseEvent @event)
            {
                await _bus.PublishAsync(@event, token);
            }

            await _aggregator.PublishAsync(message, a => a(), token);
        }

        public void Publish(object message) => Both(message).GetAwaiter().GetResult();
        public Task Publish<T>(T @event, CancellationToken token = default) where T : LorbeRel.Core.Interfaces.Messaging.IEvent => Both(@event!, token);
        public Task PublishOnUIThreadAsync<T>(T message, CancellationToken token = default) where T : IBaseEvent => Both(message!, token);
        public Task PublishAsync<T>(T @event, CancellationToken token = default) where T : LorbeRel.Core.Interfaces.Messaging.IBaseEvent => Both(@event!, token);
        public Task PublishAfter<T, C>(Func<T, bool> condition, C continuation = default!) where T : LorbeRel.Core.Interfaces.Messaging.IBaseEvent where C : LorbeRel.Core.Interfaces.Messaging.IBaseEvent => _bus.PublishAfter(condition, continuation);
        public void Subscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler) where TNotification : class, LorbeRel.Core.Interfaces.Messaging.IBaseEvent => _bus.Subscribe(handler);
        public void Unsubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler) where TNotification : class, LorbeRel.Core.Interfaces.Messaging.IBaseEvent => _bus.Unsubscribe(handler);
        public void Subscribe(object subscriber) => Caliburn.Micro.EventAggregatorExtensions.SubscribeOnPublishedThread(_aggregator, subscriber);
        public void Unsubscribe(object subscriber) => _aggregator.Unsubscribe(subscriber);
        public Task PublishOnBackgroundThreadAsync(object message) => Both(message);
        public Task PublishOnConnectionError(Func<Task> action) => action();
        Task BrareVan.Communication.InProcess.IEventFacade.Publish<T>(T @event, CancellationToken token) => Both(@event!, token);
        Task BrareVan.Communication.InProcess.IEventFacade.PublishAsync<T>(T @event, CancellationToken token) => Both(@event!, token);
        void BrareVan.Communication.InProcess.IEventFacade.PublishAndForget<T>(T @event, CancellationToken token) => _ = Both(@event!, token);
        Task BrareVan.Communication.InProcess.IEventFacade.PublishAfter<T, C>(Func<T, bool> condition, C continuation) => _bus.PublishAfter(condition, continuation);
        void BrareVan.Communication.InProcess.IEventFacade.Subscribe<T>(Func<T, CancellationToken, Task> handler, SynchronizationContext synchronizationContext) => _bus.Subscribe(handler, synchronizationContext);
        void BrareVan.Communication.InProcess.IEventFacade.Unsubscribe<T>(Func<T, CancellationToken, Task> handler) => _bus.Unsubscribe(handler);
    }

    public static ServerDescription Server(int id, string name, int countryId, string country) =>
        new(new ServerConnectRelatedInfo(id, name, "192.0.2." + id, "key",
                new[] { new VpnCredentials(VpnProtocol.ValsaLiaUdp, new Dictionary<string, string> { ["public_key"] = "p" + id }) }),
            new MetaData(country, countryId, country[..2].ToLowerInvariant(), new[] { ServerGroup.Standard }, 10, new Coordinates(0, 0), "City", 1, "1",
                new[] { VpnProtocol.Udp, VpnProtocol.ValsaLiaUdp }));

    public static readonly ServerDescription Recommended = Server(7, "de7", 81, "Germany");
    public static readonly ServerDescription InFrance = Server(42, "fr42", 74, "France");

    /// <summary>
    /// The started client service (066) and the app's connect path as the start's modules register
    /// it, talking to each other over their pipes.
    /// </summary>
    public sealed class App : IAsyncDisposable
    {
        private readonly LorbeRel.Startup.MelranexContainer _serviceContainer;
        private readonly LorbeRel.Service.Service _service;
        public readonly Autofac.IContainer Container;
        public readonly RemoteServers Remote;
        /// <summary>The connections the service's VPN connection manager was asked for, and the states it went through.</summary>
        public readonly List<string> ServiceConnects = new();
        public readonly List<global::Liberation.Vpn.VPN.VpnState> ServiceStates = new();
        /// <summary>What the side panel's connection state shows, and the error notices.</summary>
        public readonly List<ConnectionState> Shown = new();
        public readonly List<ConnectionErrorMessage> Errors = new();

        private App(LorbeRel.Startup.MelranexContainer serviceContainer, LorbeRel.Service.Service service, Autofac.IContainer container, RemoteServers remote)
        {
            Remote = remote;
            _serviceContainer = serviceContainer;
            _service = service;
            Container = container;
        }

        public static async Task<App> Start(bool paid = true, Action<ContainerBuilder>? register = null)
        {
            global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
            var serviceContainer = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
            var service = serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
            await service.Start();
            IpcOptions.Instance.PipesPattern = "DraviRel\\LorbeRel\\LorbeRel*";
            var root = Directory.CreateTempSubdirectory("lorberel-connect-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);

            var builder = new ContainerBuilder();
            builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
            builder.RegisterType<UiEvents>().As<LorbeRel.Core.Interfaces.IEventFacade>().SingleInstance();
            builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
            builder.RegisterModule<GrpcClientModule>();
            builder.RegisterModule<IpcDiscoveryModule>();
            builder.RegisterModule<AutoMapperModule>();
            builder.RegisterModule<LorbeRel.Configuration.Ioc.Infrastructure.VpnConnectionInfrastructureModule>();
            builder.RegisterType<LorbeRel.Infrastructure.gRPC.PipeDiscoveryInitializer>().As<IBeforeInit>();
            builder.RegisterInstance(LoginLogoutTests.StoredSettings(root)).AsImplementedInterfaces();
            builder.RegisterType<CurrentUser>().AsSelf().SingleInstance();
            builder.RegisterType<BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser>().AsImplementedInterfaces().AsSelf().SingleInstance();
            builder.RegisterModule<LorbeRel.Configuration.Ioc.Core.MessagingBusModule>();
            builder.RegisterType<LorbeRel.FeatureConfig.Configs.FeatureConfigFacade>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterInstance(TimeProvider.System);
            // The Windows service manager: the service runs in this process.
            builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Resiliency.IServiceController>());
            // The app's configuration (the embedded defaults first) and its option sections, as the settings module binds them.
            var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
            Microsoft.Extensions.DependencyInjection.ServiceCollectionServiceExtensions.AddSingleton<Microsoft.Extensions.Configuration.IConfiguration>(services,
                _ => LorbeRel.Application.Configuration.ConfigurationManagerFactory.CreateBase());
            Microsoft.Extensions.DependencyInjection.OptionsBuilderConfigurationExtensions.BindConfiguration(
                Microsoft.Extensions.DependencyInjection.OptionsServiceCollectionExtensions.AddOptions<LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig>(services), "");
            Microsoft.Extensions.DependencyInjection.OptionsBuilderConfigurationExtensions.BindConfiguration(
                Microsoft.Extensions.DependencyInjection.OptionsServiceCollectionExtensions.AddOptions<LorbeRel.Core.Models.Settings.SharedFeatureConfig>(services), "");
            Microsoft.Extensions.DependencyInjection.OptionsBuilderConfigurationExtensions.BindConfiguration(
                Microsoft.Extensions.DependencyInjection.OptionsServiceCollectionExtensions.AddOptions<LorbeRel.Core.Models.Settings.CustomDnsConfig>(services), LorbeRel.Core.Models.Settings.CustomDnsConfig.SectionKey);
            Autofac.Extensions.DependencyInjection.AutofacRegistration.Populate(builder, services);
            var cache = new CachedServers(new ServersTests.ServerListApi(Recommended, InFrance), null!);
            var remote = new RemoteServers(Recommended);
            builder.RegisterInstance(new ServerPicker(remote, new PCAServerPicker(cache), NullLogger<ServerPicker>.Instance)).As<IServerPicker>();
            builder.RegisterType<LorbeRel.Infrastructure.CrashReporting.LogCrashReporting>().As<LorbeRel.Core.Interfaces.ErrorHandling.ICrashReporting>().SingleInstance();
            // Parts not on this path are absent: the dialogs and prompts (WPF) the checks show only on a
            // refusal, the auto-connect and Wi-Fi state read by a pause, the account API (unused by the
            // VPN services), the Threat Protection and custom DNS hosts (both are off), the service
            // failure popup's reasons, the Threat Protection and Meshnet feature files (downloaded), the
            // address look-up of the disconnected screen, the connection flow settings (a server row's
            // query needs none of them).
            var absent = new Autofac.Core.ResolvedParameter((p, c) => !c.IsRegistered(p.ParameterType), (_, _) => null!);
            foreach (var type in new[]
            {
                typeof(LorbeRel.Application.Core.Services.Connection.ConnectionCompatibilityService),
                typeof(LorbeRel.Application.Services.CyberSec.CyberSecManager),
                typeof(LorbeRel.Application.UIServices.Settings.UserSettingsAwareHosts),
                typeof(LorbeRel.Application.Core.Services.UiStates.UiVpnConnection),
                typeof(LorbeRel.Infrastructure.Vpn.OpenVpnService),
                typeof(LorbeRel.Infrastructure.Vpn.ValsaLiaService),
                typeof(LorbeRel.Application.Services.Resiliency.ServiceHealthChecker),
                typeof(LorbeRel.FeatureConfig.GrpcFeatureFlag),
                typeof(LorbeRel.Infrastructure.Dns.MeshnetDnsHosts),
                typeof(LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedViewModel),
                typeof(VpnUiConnectionParametersBuilder),
            })
            {
                builder.RegisterType(type).AsImplementedInterfaces().AsSelf().WithParameter(absent).SingleInstance();
            }
            foreach (var type in new[]
            {
                typeof(LorbeRel.Application.Core.Services.Vpn.VpnConnection),
                typeof(VpnConnectionController),
                typeof(BrareVan.LorbeRel.Vpn.Services.VpnConnectionStateService),
                typeof(ConnectionStateService),
                typeof(ConnectionStateResolver),
                typeof(LorbeRel.Application.Handlers.ConnectionErrors),
                typeof(BrareVan.LorbeRel.Vpn.Helpers.OpenVpnErrorFormatter),
                typeof(LorbeRel.Application.Core.Services.Deprecation.AppDeprecationService),
                typeof(LorbeRel.Application.Core.Services.Connection.ConnectionAnalyticService),
                typeof(LorbeRel.Application.Core.Services.AutoConnect.ConnectionPermissionChecker),
                typeof(LorbeRel.Infrastructure.Messaging.Logging.LoggerQueue),
                typeof(BrareVan.LorbeRel.Infrastructure.States.StateRegistry),
                typeof(Melranex.Communication.Pipes.PubSub.InProcessPipeHub),
                typeof(BrareVan.LorbeRel.Infrastructure.States.Processes.PidStateMonitoring),
                typeof(LorbeRel.Infrastructure.Windows.ServiceChannelStatus.ServiceChannelStatusClient),
                typeof(LorbeRel.Application.Services.Resiliency.ServiceStatusNotifier),
                typeof(LorbeRel.Infrastructure.Windows.Session.SessionManagerClient),
                typeof(LorbeRel.Infrastructure.EventSourcing.EventManagerClient),
                typeof(LorbeRel.Infrastructure.Windows.ActionSourcing.ActionsManagerClient),
                typeof(ServerListProvider),
                typeof(ServerStore),
                typeof(CountryAliasProvider),
                typeof(BrareVan.LorbeRel.Security.Contracts.DedicatedIp.UserDedicatedIpProvider),
            })
            {
                builder.RegisterType(type).AsImplementedInterfaces().AsSelf().SingleInstance();
            }
            register?.Invoke(builder);
            Melranex.Communication.Ipc.AutoFac.IpcServerRegistrationExtensions.BuildIpcServer(builder, "DraviRel\\LorbeRel\\LorbeRelApp_" + Guid.NewGuid(), "", "LorbeRelApp");
            var container = builder.Build();
            var app = new App(serviceContainer, service, container, remote);

            var serviceManager = serviceContainer.ResolveWithoutLifeTimeScope<global::Liberation.Vpn.VPN.VpnConnectionManager>();
            serviceManager.StatusChanged += (_, e) =>
            {
                lock (app.ServiceStates)
                {
                    app.ServiceStates.Add(e.Status.State);
                    if (e.Status.State == global::Liberation.Vpn.VPN.VpnState.Connecting)
                    {
                        app.ServiceConnects.Add(((VpnConnectionProxy)e.Status.Connection.Tag).ServerName);
                    }
                }
            };
            var bus = container.Resolve<IEventFacade>();
            var shown = container.Resolve<IConnectionStateService>();
            bus.Subscribe<ConnectionStateChanged>((_, _) => { lock (app.Shown) app.Shown.Add(shown.State.State); return Task.CompletedTask; });
            bus.Subscribe<ConnectionErrorMessage>((e, _) => { lock (app.Errors) app.Errors.Add(e); return Task.CompletedTask; });

            // The start: callbacks are posted to the captured context, the app's server starts and
            // the before-init step starts discovery; each side then finds the other's pipe.
            container.Resolve<IWcfVpnService>().AttachSynchronizationContext(new SynchronizationContext());
            var appServer = container.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>();
            foreach (var step in container.Resolve<IEnumerable<IBeforeInit>>())
            {
                await step.OnBeforeInit();
            }
            await IpcTestWait.For(() => container.Resolve<IPipeDiscovery>().ChannelsOfCapability(LorbeRel.Core.IpcServerNames.LorbeRelServiceCapabilities).Contains(service.Channel));
            await IpcTestWait.For(() => serviceContainer.ResolveWithoutLifeTimeScope<IPipeDiscovery>()
                .GetCaller<IVpnServiceCallbackGrpc>().ChannelsImplementing.Contains(appServer.Channel));

            // A sign-in stand-in answers unpaid; this test's own user is paid unless it says otherwise.
            var until = paid ? DateTime.UtcNow.AddDays(30) : DateTime.UtcNow.AddDays(-1);
            var user = new User(1, new Credentials("user", new SecureString(),
                    new List<VpnCredentials> { new(VpnProtocol.ValsaLiaUdp, new Dictionary<string, string> { ["private_key"] = "k" }) }), "user",
                new Subscription(DateTime.UtcNow.AddYears(-1), until, LorbeRel.Core.Models.Users.Contracts.ServiceType.Vpn));
            container.Resolve<BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser>().SetUser(user);
            await container.Resolve<CurrentUser>().OnUserChangedAsync(user);
            // The ValsaLia technology and protocol, as the user may choose them in the settings.
            container.Resolve<LorbeRel.Core.Interfaces.Settings.IAppSettingsManager>().Save(s =>
            {
                s.VpnTechnology = VpnTechnology.ValsaLia;
                s.VpnProtocol = VpnProtocol.ValsaLiaUdp;
            });
            return app;
        }

        public Task Until(Func<bool> condition) => IpcTestWait.For(() => { lock (Shown) lock (ServiceStates) lock (Errors) return condition(); });

        public async ValueTask DisposeAsync()
        {
            await Container.DisposeAsync();
            _service.Stop();
            _serviceContainer.Dispose();
        }
    }

    /// <summary>
    /// Job 5: the side panel's Connect (its Disconnected screen) quick connects: the recommended server
    /// reaches the started service's VPN connection manager, and the service's reports come back through
    /// the app's callback server to the side panel's state: connecting, then (the tunnel needs Windows) the
    /// service's refusal as an error notice and Disconnected.
    /// </summary>
    [Fact]
    public async Task SidePanelQuickConnectReachesTheServiceAndItsRefusalComesBackToTheSidePanel()
    {
        await using var app = await App.Start();

        await app.Container.Resolve<LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedViewModel>().Connect();

        await app.Until(() => app.Shown.LastOrDefault() == ConnectionState.Disconnected && app.Errors.Count == 1);
        Assert.Equal(new[] { "de7" }, app.ServiceConnects);
        Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.Disconnected }, app.Shown.Distinct());
        Assert.Equal(VpnErrorType.Unknown, app.Errors[0].ErrorType);
    }

    /// <summary>
    /// Job 5: a server row of the side panel's list connects to that server (the list's provider, as
    /// its connect command calls it), without asking for a recommendation.
    /// </summary>
    [Fact]
    public async Task ServerRowConnectsToItsServer()
    {
        await using var app = await App.Start();
        var list = app.Container.Resolve<ServerListProvider>();
        await list.Handle(new UpdateServers(), CancellationToken.None);
        var row = list.Source.OfType<LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server>()
            .Single(s => s.Description.ServerConnectRelatedInfo.Name == "fr42");

        await list.Connect(row, LorbeRel.Core.Models.Analytics.ConnectionSource.SidePanel);

        await app.Until(() => app.Errors.Count == 1 && app.Shown.LastOrDefault() == ConnectionState.Disconnected);
        Assert.Equal(new[] { "fr42" }, app.ServiceConnects);
        Assert.Empty(app.Remote.Queries);
    }

    /// <summary>
    /// Job 5: the connecting screen's Cancel (a disconnect request) stops a connect that is still
    /// finding its server, so the service is never asked; the connected screen's Reconnect connects
    /// again with the last connection's parameters, and the service's answer comes back again.
    /// </summary>
    [Fact]
    public async Task CancelStopsAConnectAndReconnectConnectsAgain()
    {
        await using var app = await App.Start();
        var bus = app.Container.Resolve<IEventFacade>();
        app.Remote.Answer = new TaskCompletionSource();

        var connecting = app.Container.Resolve<IVpnConnectionController>().QuickConnectAsync("dashboard_screen");
        await app.Until(() => app.Remote.Queries.Count == 1);
        await bus.PublishAsync(new LegacyDisconnectRequested(new LorbeRel.Core.Models.Analytics.DisconnectAnalyticsData { Origin = DisconnectOrigin.Internal }));
        await connecting;
        Assert.Empty(app.ServiceConnects);
        Assert.Equal(ConnectionState.Disconnected, app.Container.Resolve<IConnectionStateService>().State.State);

        app.Remote.Answer.SetResult();
        await bus.PublishAsync(new LegacyReconnectRequested(VpnReconnectRequested.Default));

        await app.Until(() => app.Errors.Count == 1 && app.Shown.LastOrDefault() == ConnectionState.Disconnected);
        Assert.Equal(new[] { "de7" }, app.ServiceConnects);
        Assert.Equal(2, app.Remote.Queries.Count);
    }

    /// <summary>
    /// An expired subscription stays expired: the app's client of the service refuses the connect
    /// itself (the service is never asked) and reports the connection Disconnected.
    /// </summary>
    [Fact]
    public async Task ExpiredSubscriptionNeverReachesTheService()
    {
        await using var app = await App.Start(paid: false);
        var connection = app.Container.Resolve<IVpnConnection>();

        await connection.Connect(new VpnServerQuery(VpnProtocol.ValsaLiaUdp, ServerGroup.Standard), InFrance);

        await app.Until(() => connection.Status.State == VpnState.Disconnected);
        Assert.Empty(app.ServiceConnects);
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
