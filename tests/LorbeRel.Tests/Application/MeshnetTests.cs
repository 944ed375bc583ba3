using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Tests.Ipc;
using LorbeRel.Tests.Service;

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
    /// The client's container as its start builds it, with the Meshnet API client's address pointed at the stand-in
    /// API, signed in with token-7.
    /// </summary>
    private static async Task<IContainer> App(MeshnetApi api)
    {
        var app = ClientContainer.Build(b =>
        {
            // The API address (Consts.DefaultBaseUrl, a constant): the Meshnet API client's own constructor takes it.
            b.Register(c => new MeshnetApiClient(c.Resolve<Lazy<IUserTokenProvider>>(), new HttpClient { BaseAddress = api.Address })).As<IMeshnetApiClient>().SingleInstance();
            // WPF's UI thread (ShellSynchronizationContext reads WPF's Application.Current): the handlers run inline.
            b.RegisterBuildCallback(c => c.Resolve<InProcessMessagingConfiguration>().SynchronizationContextAccessor = () => null!);
        });
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { UserId = 7, Token = "token-7", RenewToken = "renew-7", ExpiresAt = DateTime.UtcNow.AddHours(1) });
        return app;
    }

    [Fact]
    public async Task AnInviteWithAnEmailAndPermissionsReachesTheApiAndAnEmptyEmailIsRefused()
    {
        using var api = new MeshnetApi();
        await using var app = await App(api);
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
        await using var app = await App(api);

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
    /// and the peers handler marks the listed device online. (Its MeshnetPeersUpdated goes to the device list view models,
    /// whose translation provider needs WPF, so that publish fails here.)
    /// </summary>
    [Fact]
    public async Task APeerStatusCallbackFromTheServiceMarksTheListedDeviceOnline()
    {
        using var api = new MeshnetApi();
        await using var app = await App(api);
        var appServer = app.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>();
        var (serviceContainer, service) = await StartService(_ => appServer.Channel);
        try
        {
            var phone = Assert.Single(await app.Resolve<IMeshnetServiceDevices>().Devices());
            await IpcTestWait.For(() => serviceContainer.ResolveWithoutLifeTimeScope<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>()
                .GetCaller<LorbeRel.ServiceProxy.Meshnet.IMeshnetEventsCallbackGrpc>().ChannelsImplementing.Contains(appServer.Channel));

            serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Contracts.Interfaces.Meshnet.IMeshnetManagerService>()
                .MeshnetPeerStatusChanged(new BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.MeshnetPeerStatusArgs(global::Liberation.Vpn.VPN.VpnState.Connected, "phone"));

            await IpcTestWait.For(() => phone.IsOnline);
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
        var (serviceContainer, service) = await StartService(s => s.Channel);
        try
        {
            using var api = new MeshnetApi();
            await using var app = await App(api);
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

    /// <summary>
    /// The client service started; discovery looks only at the pipe given (another process's pipe that does not answer
    /// holds each look for the client's connect timeout).
    /// </summary>
    private static async Task<(LorbeRel.Startup.MelranexContainer Container, LorbeRel.Service.Service Service)> StartService(Func<LorbeRel.Service.Service, string> pipe)
    {
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        var container = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = container.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        Melranex.Communication.Ipc.Annotations.IpcOptions.Instance.PipesPattern = pipe(service);
        await service.Start();
        return (container, service);
    }
}
