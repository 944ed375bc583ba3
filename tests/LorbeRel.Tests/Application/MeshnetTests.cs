using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using Caliburn.Micro;
using FendaTo.Core.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Configuration.Ioc.Services;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Users;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Infrastructure.Windows.Meshnet;
using LorbeRel.Tests.Ipc;
using LorbeRel.Tests.Service;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Application;

[Collection(ServiceStartCollection.Name)]
public class MeshnetTests
{
    /// <summary>The Meshnet API on 127.0.0.1: a mesh map with one peer (phone, 100.64.0.2) and one received invite; it records each request.</summary>
    private sealed class MeshnetApi : IDisposable
    {
        private readonly HttpListener _listener = new();
        public readonly Uri Address;
        public readonly List<(string Method, string Path, string Body, string? Authorization)> Requests = new();

        public MeshnetApi()
        {
            using var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            Address = new Uri($"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/");
            socket.Stop();
            _listener.Prefixes.Add(Address.ToString());
            _listener.Start();
            _ = Serve();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                lock (Requests) Requests.Add((context.Request.HttpMethod, context.Request.Url!.AbsolutePath, body, context.Request.Headers["Authorization"]));
                var answer = context.Request.Url!.AbsolutePath switch
                {
                    "/v1/meshnet/machines/map" => """
                        {"identifier":"this-pc-id","hostname":"this-pc","ip_addresses":["100.64.0.1"],
                         "peers":[{"identifier":"peer-1","hostname":"phone","os":"android","ip_addresses":["100.64.0.2"]}]}
                        """,
                    "/v1/meshnet/invitations/received" => """[{"email":"friend@example.com","token":"token-1","expires_at":"2030-01-01","os":"windows"}]""",
                    _ => "{}",
                };
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        public (string Method, string Path, string Body, string? Authorization)[] Sent(string path)
        {
            lock (Requests) return Requests.Where(r => r.Path == path).ToArray();
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// The app's Meshnet classes as 040's InfrastructureModule and Services.MeshnetModule register them (the service client
    /// also hosted on the app's IPC server), the API client on the stand-in API, signed in with token-7. Analytics, feature
    /// flags, in-app notices and the WPF dialogs stand in.
    /// </summary>
    private static async Task<IContainer> App(MeshnetApi api, List<object> shown, Action<ContainerBuilder>? services = null)
    {
        var root = Directory.CreateTempSubdirectory("lorberel-meshnet-").FullName;
        var builder = new ContainerBuilder();
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        (services ?? (b => b.RegisterModule(new MeshnetModule())))(builder);
        builder.RegisterModule<LorbeRel.Configuration.Ioc.GrpcClientModule>();
        builder.RegisterModule<Melranex.Communication.Ipc.Discovery.IpcDiscoveryModule>();
        builder.RegisterType<MeshnetServiceClient>().As<IMeshnetServiceClient>().As<Melranex.Communication.Ipc.Annotations.IGrpcServiceBuilder>().SingleInstance();
        Melranex.Communication.Ipc.AutoFac.IpcServerRegistrationExtensions.BuildIpcServer(builder, "DraviRel\\LorbeRel\\LorbeRelApp_" + Guid.NewGuid(), "", "LorbeRelApp");
        builder.Register(c => new MeshnetApiClient(c.Resolve<Lazy<IUserTokenProvider>>(), new HttpClient { BaseAddress = api.Address })).As<IMeshnetApiClient>().SingleInstance();
        builder.RegisterType<PersistentMeshnetKeysProvider>().As<IPersistentMeshnetKeysProvider>().SingleInstance();
        builder.RegisterType<MeshnetDeviceRepository>().As<IMeshnetDeviceRepository>().SingleInstance();
        builder.RegisterType<MeshnetManager>().As<IMeshnetManager>().SingleInstance();
        builder.RegisterType<CurrentUser>().AsSelf().SingleInstance();
        builder.RegisterInstance(LoginLogoutTests.StoredSettings(root)).As<LorbeRel.Core.Interfaces.Settings.IAppSettingsManager>();
        builder.RegisterType<BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser>().As<BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser>().SingleInstance();
        builder.RegisterType<LorbeRel.Infrastructure.NetworkAdapter.NetworkAdaptersClient>().As<LorbeRel.Core.Interfaces.Network.INetworkAdaptersClient>().SingleInstance();
        builder.RegisterInstance(new ConnectionTests.ServiceClient()).As<LorbeRel.Core.Interfaces.Vpn.IVpnConnectionService>();
        builder.Register(_ => new PersistentUserTokenProvider(new BareLorbeRelApiClient(new Lazy<LorbeRel.Core.Interfaces.Servers.Api.IServerProvider>(() => null!),
            new HttpClient { BaseAddress = api.Address }), LoginLogoutTests.StoredSettings(root), NullLogger<PersistentUserTokenProvider>.Instance)).As<IUserTokenProvider>().SingleInstance();
        builder.RegisterType<LorbeRel.Application.UIServices.Meshnet.FileShare.FileSharingService>().SingleInstance();
        builder.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.Shell.Abstractions.Navigation.INavigator>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.MessageBoxes.IMessageBoxesHandler>());
        builder.RegisterType<MeshnetAcceptInviteModalViewModel>();
        builder.RegisterType<MeshnetInviteDeviceModalViewModel>();
        builder.RegisterInstance(InterfaceFake.Of<IDialogService>((name, args) => { if (name == "ShowModal") shown.Add(args[0]!); return null; }));
        builder.RegisterInstance(InterfaceFake.Of<IDeveloperAnalytics>());
        builder.RegisterInstance(InterfaceFake.Of<IMeshnetFeatureConfig>());
        builder.RegisterInstance(InterfaceFake.Of<ISharedFeatureConfig>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.FeatureConfig.IFeatureConfigFacade>());
        builder.RegisterInstance(InterfaceFake.Of<IInAppNotificationService>());
        builder.RegisterInstance(InterfaceFake.Of<IMeshnetDocumentationUrlsHandler>());
        builder.RegisterInstance(InterfaceFake.Of<ICommandFactory>());
        // The app's EventFacade (030, on WPF's dispatcher) as far as this path uses it: events go on to the in-process bus.
        builder.Register(c =>
        {
            var bus = c.Resolve<IEventFacade>();
            return InterfaceFake.Of<LorbeRel.Core.Interfaces.IEventFacade>((name, args) =>
                name == "PublishAsync" ? (Task)bus.PublishAsync((dynamic)args[0]!, CancellationToken.None) : null);
        }).SingleInstance();
        builder.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        var app = builder.Build();
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { UserId = 7, Token = "token-7", RenewToken = "renew-7", ExpiresAt = DateTime.UtcNow.AddHours(1) });
        return app;
    }

    [Fact]
    public async Task AnInviteWithAnEmailAndPermissionsReachesTheApiAndAnEmptyEmailIsRefused()
    {
        using var api = new MeshnetApi();
        await using var app = await App(api, new List<object>());
        var invite = app.Resolve<MeshnetInviteDeviceModalViewModel>();

        invite.Email = "";
        await invite.InviteDevice(CancellationToken.None);
        Assert.Empty(api.Sent("/v1/meshnet/invitations"));

        invite.Email = "friend@example.com";
        invite.AllowIncomingConnection = true;
        invite.AllowFileSharing = true;
        await invite.InviteDevice(CancellationToken.None);

        var sent = Assert.Single(api.Sent("/v1/meshnet/invitations"));
        Assert.Equal(("POST", "Bearer token-7"), (sent.Method, sent.Authorization));
        Assert.Contains("\"email\":\"friend@example.com\"", sent.Body);
        Assert.Contains("\"allow_incoming_connections\":true", sent.Body);
        Assert.Contains("\"allow_peer_traffic_routing\":false", sent.Body);
        Assert.Contains("\"allow_peer_send_files\":true", sent.Body);
    }

    [Fact]
    public async Task AReceivedInviteIsListedAndAcceptedWithItsTokenAndPermissions()
    {
        using var api = new MeshnetApi();
        await using var app = await App(api, new List<object>());

        var received = Assert.Single(await app.Resolve<IMeshnetServiceInvites>().GetReceivedInvites());
        Assert.Equal(("friend@example.com", "token-1", LorbeRel.Core.Meshnet.DeviceType.Windows), (received.Email, received.Token, received.Os));

        var accept = app.Resolve<MeshnetAcceptInviteModalViewModel>(new NamedParameter("email", received.Email), new NamedParameter("inviteToken", received.Token));
        await ((IActivate)accept).ActivateAsync();
        accept.AllowIncomingConnection = false;
        accept.AllowTrafficRouting = true;
        await accept.AcceptInvitation();

        var sent = Assert.Single(api.Sent("/v1/meshnet/invitations/token-1/accept"));
        Assert.Contains("\"allow_peer_traffic_routing\":true", sent.Body);
        Assert.Contains("\"allow_incoming_connections\":false", sent.Body);
    }

    /// <summary>
    /// A peer's status change the started service reports reaches the app's Meshnet service client on the app's IPC server,
    /// and the peers handler marks the listed device online and announces it.
    /// </summary>
    [Fact]
    public async Task APeerStatusCallbackFromTheServiceMarksTheListedDeviceOnline()
    {
        var (serviceContainer, service) = await StartService();
        try
        {
            using var api = new MeshnetApi();
            await using var app = await App(api, new List<object>());
            var updates = new List<MeshnetPeersUpdated>();
            app.Resolve<IEventFacade>().Subscribe<MeshnetPeersUpdated>((e, _) => { lock (updates) updates.Add(e); return Task.CompletedTask; });
            var devices = app.Resolve<IMeshnetServiceDevices>();
            var phone = Assert.Single(await devices.Devices());
            var appServer = app.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>();
            await IpcTestWait.For(() => serviceContainer.ResolveWithoutLifeTimeScope<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>()
                .GetCaller<LorbeRel.ServiceProxy.Meshnet.IMeshnetEventsCallbackGrpc>().ChannelsImplementing.Contains(appServer.Channel));

            serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Contracts.Interfaces.Meshnet.IMeshnetManagerService>()
                .MeshnetPeerStatusChanged(new BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.MeshnetPeerStatusArgs(global::Liberation.Vpn.VPN.VpnState.Connected, "phone"));

            await IpcTestWait.For(() => { lock (updates) return updates.Any(u => u.Peers.Contains(phone)); });
            Assert.True(phone.IsOnline);
        }
        finally
        {
            service.Stop();
            serviceContainer.Dispose();
        }
    }

    /// <summary>
    /// Turning Meshnet on registers this machine with the API and asks the started service to enable it; off Windows the
    /// service's telio library is missing, so it answers Failure, and the turn-on reports an error and leaves Meshnet off.
    /// </summary>
    [Fact]
    public async Task TurningMeshnetOnRegistersTheMachineAndReportsTheServicesRefusal()
    {
        var (serviceContainer, service) = await StartService();
        try
        {
            using var api = new MeshnetApi();
            await using var app = await App(api, new List<object>());
            var discovery = app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>();
            await discovery.InitialSetup();
            await IpcTestWait.For(() => discovery.GetCaller<LorbeRel.ServiceProxy.Meshnet.IMeshnetManagerTunnelGrpc>().ChannelsImplementing.Contains(service.Channel));
            var meshnet = app.Resolve<LorbeRel.Core.Interfaces.Meshnet.IMeshnetService>();

            var result = await meshnet.TurnOnMeshnet();

            var register = Assert.Single(api.Sent("/v1/meshnet/machines"));
            Assert.Equal(("POST", "Bearer token-7"), (register.Method, register.Authorization));
            Assert.Equal(MeshnetReturnStatus.Error, result.TurnOnStatus);
            Assert.Contains("Failed to create meshnet adapter", result.ErrorMessage);
            Assert.Equal(LorbeRel.Core.Models.Meshnet.MeshnetState.Disabled, await meshnet.GetMeshnetState());
        }
        finally
        {
            service.Stop();
            serviceContainer.Dispose();
        }
    }

    private static async Task<(LorbeRel.Startup.MelranexContainer Container, LorbeRel.Service.Service Service)> StartService()
    {
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        var container = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = container.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        await service.Start();
        // Discovery looks at this test's service and app pipes only (the app's name as the app module gives it).
        Melranex.Communication.Ipc.Annotations.IpcOptions.Instance.PipesPattern = "DraviRel\\LorbeRel\\LorbeRel*";
        return (container, service);
    }

    [Fact]
    public async Task AFileSentToAListedPeerIsRecordedInTheHistoryAsFinished()
    {
        using var api = new MeshnetApi();
        // The file-sharing service as MeshnetModule registers it; its notification handler shows toasts through WPF, so it is left out.
        await using var app = await App(api, new List<object>(), b => b.RegisterType<LorbeRel.Application.UIServices.DalroFen.DalroFenService>()
            .As<LorbeRel.Application.UIServices.DalroFen.IDalroFenServiceApp>().AsImplementedInterfaces().SingleInstance());
        var finished = new List<LorbeRel.Application.ViewModels.FileSharing.Events.FileShareFinishedEvent>();
        app.Resolve<IEventFacade>().Subscribe<LorbeRel.Application.ViewModels.FileSharing.Events.FileShareFinishedEvent>((e, _) => { finished.Add(e); return Task.CompletedTask; });
        await app.Resolve<IMeshnetDeviceRepository>().GetDevices(true);
        await app.Resolve<LorbeRel.Application.UIServices.DalroFen.IDalroFenServiceApp>().Start();
        var file = Path.Combine(Directory.CreateTempSubdirectory("lorberel-send-").FullName, "notes.txt");
        await File.WriteAllTextAsync(file, "hello");

        await app.Resolve<IEventFacade>().PublishAsync(new LorbeRel.Application.ViewModels.FileSharing.Messages.SendFileMessage("100.64.0.2", new[] { file }, stayOnInitiatedScreen: true));

        var sent = Assert.Single(app.Resolve<BrareVan.DalroFen.Common.ITransfersEntities>().GetSentSessions("100.64.0.2"));
        Assert.Equal(("notes.txt", 5L), (Assert.Single(sent.GetFiles()).FileName, sent.Size));
        Assert.Equal((sent.SessionId, BrareVan.DalroFen.Entities.Sessions.SessionNodeStatus.Finished), (Assert.Single(finished).Session.SessionId, sent.State));
    }
}
