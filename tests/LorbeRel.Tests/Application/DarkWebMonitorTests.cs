using System.Net;
using LorbeRel.Infrastructure.Api;
using Autofac;
using LorbeRel.Core.Enums.DarkWebMonitor;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class DarkWebMonitorTests
{
    /// <summary>
    /// The account API on 127.0.0.1: user 7 (user7@example.com, a running VPN service), the dark web monitor
    /// subscription of that email (id 3, primary: no verification status) with one open breach; a posted email
    /// becomes a pending subscription, an email already there answers 409 with the API's conflict code.
    /// </summary>
    private sealed class AccountApi : IDisposable
    {
        private readonly ApiStandIn _server;
        private readonly List<DarkWebMonitorSubscriptionCoreModel> _subscriptions = new()
        {
            new() { ID = 3, UserID = 7, Email = "user7@example.com", Enabled = true, VerificationStatusContract = null },
        };
        public Uri Address => _server.Address;

        public AccountApi() => _server = new ApiStandIn(Answer);

        private (int, object?) Answer(HttpListenerRequest request, string body)
        {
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
            return (answer == null ? 404 : status, answer);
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

        public (string Method, string Path, string Body, string? Authorization)[] Sent(string method, string path) =>
            _server.Sent(path).Where(r => r.Method == method).ToArray();

        public void Dispose() => _server.Dispose();
    }

    /// <summary>
    /// Job: the main screen's dark web monitor tab (HostViewModel) opens on its main page; its Add email (its popup calls DarkWebMonitorManager, which adds it through
    /// the info provider) sends the address to the account API with the user's token as a pending
    /// subscription; the manager reloads the subscriptions and the email list (EnabledViewModel) shows it
    /// beside the account's own (the tab, HostViewModel, reloads them again on the breach count, which
    /// publishes nothing when unchanged); the same address again comes back as the API's conflict. The manager and
    /// the list from the app's container; the popup itself is shown through WPF's window manager, so it
    /// doesn't run here.
    /// </summary>
    [Fact]
    public async Task AnAddedEmailReachesTheApiWithTheUsersTokenAndIsListed()
    {
        using var api = new AccountApi();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-dwm-").FullName);
        using var app = ClientContainer.Build(b => SecurityScoreTests.AccountApiAt(b, api.Address));
        app.Resolve<Microsoft.Extensions.Configuration.IConfiguration>()["DarkWebMonitorEnabled"] = "true";
        await SecurityScoreTests.SignIn(app);
        // The main screen's dark web monitor tab (of its tabs, as the main screen takes them; the map tab's need
        // WPF) opens its main page (the breadcrumbs ready, as its view makes them).
        var tabs = new Autofac.Core.TypedService(typeof(LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab));
        var host = app.ComponentRegistry.RegistrationsFor(tabs).Single(r => r.Activator.LimitType == typeof(LorbeRel.Application.ViewModels.DarkWebMonitor.HostViewModel));
        var tab = (LorbeRel.Application.ViewModels.DarkWebMonitor.HostViewModel)app.ResolveComponent(
            new Autofac.ResolveRequest(tabs, new Autofac.Core.ServiceRegistration(host.ResolvePipeline, host), []));
        await tab.OnTabInitializingAsync();
        Assert.True(tab.Available);
        tab.SetReady();
        await tab.OnNavigationRequested();
        Assert.Same(tab.MainViewModel, tab.ActiveCrumb);
        var list = app.Resolve<LorbeRel.Application.ViewModels.DarkWebMonitor.EnabledViewModel>();
        var manager = app.Resolve<IDarkWebMonitorManager>();

        var added = await manager.CreateAdditionalSubscription("new@example.com").WaitAsync(TimeSpan.FromMinutes(1));

        Assert.True(added.IsSuccessful);
        Assert.Equal((10, DarkWebMonitorSubscriptionVerificationStatus.Pending), (added.Subscription.Id, added.Subscription.VerificationStatus));
        var post = Assert.Single(api.Sent("POST", "/v1/breach-scanner/subscriptions"));
        Assert.Equal("Bearer token-7", post.Authorization);
        Assert.Contains("\"email\":\"new@example.com\"", post.Body);
        Assert.Contains("\"enabled\":false", post.Body);
        Assert.Equal(new[] { ("user7@example.com", 1, false), ("new@example.com", 0, true) }, list.Emails.Select(e => (e.EmailAddress, e.NumberOfLeaks, e.IsUnVerified)));

        var again = await manager.CreateAdditionalSubscription("new@example.com");

        Assert.False(again.IsSuccessful);
        Assert.Equal((HttpStatusCode.Conflict, DarkWebMonitorSubscriptionsApiErrorReason.ResourceConflict), (again.Error.StatusCode, again.Error.ErrorReason));
    }
}
