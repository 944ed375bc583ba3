using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Services.DarkWebMonitor;
using LorbeRel.Application.ViewModels.DarkWebMonitor;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Enums.DarkWebMonitor;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Infrastructure.DarkWebMonitor;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Application;

public class DarkWebMonitorTests
{
    /// <summary>
    /// The account API on 127.0.0.1: user 7 (user7@example.com, a running VPN service), the dark web monitor
    /// subscription of that email (id 3, primary: no verification status) with one open breach; a posted email
    /// becomes a pending subscription, an email already there answers 409 with the API's conflict code.
    /// </summary>
    private sealed class AccountApi : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly List<DarkWebMonitorSubscriptionCoreModel> _subscriptions = new()
        {
            new() { ID = 3, UserID = 7, Email = "user7@example.com", Enabled = true, VerificationStatusContract = null },
        };
        public readonly Uri Address;
        public readonly List<(string Method, string Path, string Body, string? Authorization)> Requests = new();

        public AccountApi()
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
                var request = context.Request;
                var body = await new StreamReader(request.InputStream).ReadToEndAsync();
                lock (Requests) Requests.Add((request.HttpMethod, request.Url!.AbsolutePath, body, request.Headers["Authorization"]));
                var status = 200;
                object? answer = (request.HttpMethod, request.Url!.AbsolutePath) switch
                {
                    ("GET", "/v1/users/current") => new User { Id = 7, Username = "user7", Email = "user7@example.com" },
                    ("GET", "/v1/users/services") => new List<UserService> { new() { CreatedAt = DateTime.UtcNow.AddDays(-30), ExpiresAt = DateTime.UtcNow.AddDays(30),
                        Service = new LorbeRel.Core.Models.Users.Contracts.Service { Name = "VPN", Type = ServiceType.Vpn } } },
                    ("GET", "/v1/breach-scanner/subscriptions") => _subscriptions.ToArray(),
                    ("GET", "/v1/breach-scanner/breaches") => new[] { new DarkWebMonitorBreachCoreModel { SourceID = 11, SubscriptionID = 3, Name = "shop", Description = "", CompromisedData = new[] { "password" } } },
                    ("POST", "/v1/breach-scanner/subscriptions") => Add(body, ref status),
                    _ => null,
                };
                context.Response.StatusCode = answer == null ? 404 : status;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(answer == null ? "" : ApiJson.Serialize(answer)));
                context.Response.Close();
            }
        }

        private object Add(string body, ref int status)
        {
            var email = System.Text.Json.JsonDocument.Parse(body).RootElement.GetProperty("email").GetString()!;
            if (_subscriptions.Any(s => s.Email == email))
            {
                status = 409;
                return new LorbeRel.Core.Models.Errors.Error { Message = new() { Code = 902207, Message = "conflict" } };
            }

            var added = new DarkWebMonitorSubscriptionCoreModel { ID = 10, UserID = 7, Email = email, VerificationStatusContract = DarkWebMonitorSubscriptionVerificationStatusContract.Pending };
            _subscriptions.Add(added);
            return added;
        }

        public (string Method, string Path, string Body, string? Authorization)[] Sent(string method, string path)
        {
            lock (Requests) return Requests.Where(r => r.Method == method && r.Path == path).ToArray();
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// Job: the dark web monitor's Add email (its popup calls the manager) sends the address to the account
    /// API with the user's token; the manager reloads the subscriptions, and the monitor's email list
    /// (EnabledViewModel) shows the new pending address beside the account's own. The same address again
    /// comes back as the API's conflict and the list stays. The provider, manager and screen as
    /// InfrastructureModule, CoreModule and UIModule register them; browser, remote config, registry,
    /// dialogs and the notification list stand in.
    /// </summary>
    [Fact]
    public async Task AnAddedEmailReachesTheApiWithTheUsersTokenAndTheListReloads()
    {
        using var api = new AccountApi();
        var root = Directory.CreateTempSubdirectory("lorberel-dwm-").FullName;
        var builder = new ContainerBuilder();
        builder.RegisterModule(new AuthenticationModule());
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        builder.RegisterInstance(new BareLorbeRelApiClient(new Lazy<LorbeRel.Core.Interfaces.Servers.Api.IServerProvider>(() => null!),
            new HttpClient { BaseAddress = api.Address })).As<IBareLorbeRelApiClient>();
        builder.Register(c => new HttpRequestProcessor(new Lazy<IUserTokenProvider>(c.Resolve<IUserTokenProvider>()),
            new HttpClient { BaseAddress = api.Address })).As<IHttpRequestProcessor>().SingleInstance();
        builder.RegisterInstance(LoginLogoutTests.StoredSettings(root)).As<IAppSettingsManager>();
        builder.RegisterType<SignedInUser>().As<ICurrentUser>().SingleInstance();
        builder.RegisterType<DarkWebMonitorInfoProvider>().As<IDarkWebMonitorInfoProvider>().SingleInstance();
        builder.RegisterType<DarkWebMonitorManager>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<RalreRaManager>().As<IRalreRaManager>().SingleInstance();
        builder.RegisterType<EnabledViewModel>().SingleInstance();
        builder.Register(c => new ConnectionTests.UiEvents(c.Resolve<BrareVan.Communication.InProcess.IEventFacade>())).As<LorbeRel.Core.Interfaces.IEventFacade>().SingleInstance();
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Application.IBrowser>());
        builder.RegisterInstance(InterfaceFake.Of<IRemoteConfigSettingsManager>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.WindowsRegistry.IRegistryFacade>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.MessageBoxes.IMessageBoxesHandler>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.InAppNotifications.IInAppNotificationService>());
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        builder.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
        await using var app = builder.Build();
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { UserId = 7, Token = "token-7", RenewToken = "renew-7", ExpiresAt = DateTime.UtcNow.AddHours(1) });
        app.Resolve<ICurrentUser>().SetUser((await app.Resolve<IAuthenticatedLorbeRelApiClient>().GetCurrentUser()).Value);
        var manager = app.Resolve<IDarkWebMonitorManager>();
        var screen = app.Resolve<EnabledViewModel>();
        await manager.SyncLocalCacheWithApi();
        Assert.Equal(new[] { "user7@example.com" }, screen.Emails.Select(e => e.EmailAddress));

        var added = await manager.CreateAdditionalSubscription("new@example.com");

        Assert.True(added.IsSuccessful);
        Assert.Equal((10, DarkWebMonitorSubscriptionVerificationStatus.Pending), (added.Subscription.Id, added.Subscription.VerificationStatus));
        var post = Assert.Single(api.Sent("POST", "/v1/breach-scanner/subscriptions"));
        Assert.Equal("Bearer token-7", post.Authorization);
        Assert.Contains("\"email\":\"new@example.com\"", post.Body);
        Assert.Contains("\"enabled\":false", post.Body);
        Assert.Equal(new[] { "user7@example.com", "new@example.com" }, screen.Emails.Select(e => e.EmailAddress));
        Assert.Equal(1, manager.GetCachedSubscriptions()[0].ActiveBreaches.Length);

        var again = await manager.CreateAdditionalSubscription("new@example.com");

        Assert.False(again.IsSuccessful);
        Assert.Equal((HttpStatusCode.Conflict, DarkWebMonitorSubscriptionsApiErrorReason.ResourceConflict), (again.Error.StatusCode, again.Error.ErrorReason));
        Assert.Equal(2, screen.Emails.Count);
        Directory.Delete(root, true);
    }
}
