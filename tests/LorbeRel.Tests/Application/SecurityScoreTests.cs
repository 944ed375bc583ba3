using System.Net;
using LorbeRel.Infrastructure.Api;
using Autofac;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Users.Contracts;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Infrastructure.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class SecurityScoreTests
{
    /// <summary>
    /// The account API on 127.0.0.1: user 7 (user7@example.com) with a running VPN service, a breach scanner
    /// subscription of that email (id 3, off) and one of another email (id 9), and breaches of both (12 of id 3
    /// acknowledged); it keeps each subscription change and acknowledgement and records the requests.
    /// </summary>
    private sealed class AccountApi : IDisposable
    {
        private readonly ApiStandIn _server;
        private bool _enabled;
        private readonly HashSet<int> _acknowledged = new() { 12 };
        public Uri Address => _server.Address;

        /// <summary>While an enabled subscription's leaks are asked for, the answer waits for this.</summary>
        public Task Held = Task.CompletedTask;

        public AccountApi() => _server = new ApiStandIn(async (request, body) =>
        {
            if (request.Url!.AbsolutePath == "/v1/breach-scanner/breaches" && _enabled) await Held;
            return Answer(request, body);
        });

        private (int, object?) Answer(HttpListenerRequest request, string body)
        {
            object? answer = (request.HttpMethod, request.Url!.AbsolutePath) switch
            {
                ("GET", "/v1/users/current") => new User { Id = 7, Username = "user7", Email = "user7@example.com" },
                ("GET", "/v1/users/services") => new List<UserService> { new() { CreatedAt = DateTime.UtcNow.AddDays(-30), ExpiresAt = DateTime.UtcNow.AddDays(30),
                    Service = new LorbeRel.Core.Models.Users.Contracts.Service { Name = "VPN", Type = ServiceType.Vpn } } },
                ("GET", "/v1/breach-scanner/subscriptions") => new[] { Subscription(3, "user7@example.com", _enabled), Subscription(9, "other@example.com", true) },
                ("PATCH", "/v1/breach-scanner/subscriptions/3") => Subscription(3, "user7@example.com", _enabled = body.Contains("\"enabled\":true")),
                ("GET", "/v1/breach-scanner/breaches") => new[] { Breach(11, 3), Breach(12, 3), Breach(13, 9) },
                ("POST", "/v1/breach-scanner/breaches/11/acknowledge") => _acknowledged.Add(11),
                _ => null,
            };
            return (answer == null ? 404 : 200, answer);
        }

        private static BreachScannerSubscriptions Subscription(int id, string email, bool enabled) =>
            new() { ID = id, UserID = 7, Email = email, Enabled = enabled, CreatedDate = DateTime.UtcNow, UpdateDate = DateTime.UtcNow };

        private BreachScannerBreaches Breach(int source, int subscription) =>
            new() { SourceID = source, SubscriptionID = subscription, Name = "shop" + source, Description = "", Acknowledged = _acknowledged.Contains(source), Leaks = new[] { "password" } };

        public (string Method, string Path, string Body, string? Authorization)[] Sent(string path) => _server.Sent(path);

        public void Dispose() => _server.Dispose();
    }

    /// <summary>The app's account API clients (ApiModule's) with the API address pointed at the stand-in.</summary>
    internal static void AccountApiAt(ContainerBuilder b, Uri address)
    {
        b.Register(c => new BareLorbeRelApiClient(c.Resolve<Lazy<IServerProvider>>(), new HttpClient { BaseAddress = address })).As<IBareLorbeRelApiClient>().SingleInstance();
        b.Register(c => new HttpRequestProcessor(c.Resolve<Lazy<IUserTokenProvider>>(), new HttpClient { BaseAddress = address })).As<IHttpRequestProcessor>().SingleInstance();
    }

    /// <summary>
    /// Signs user 7 in as the sign-in leaves it: the token stored, the account API's user made current through
    /// the user manager, which runs the user-change steps.
    /// </summary>
    internal static async Task SignIn(IContainer app)
    {
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { UserId = 7, Token = "token-7", RenewToken = "renew-7", ExpiresAt = DateTime.UtcNow.AddHours(1) });
        await app.Resolve<LorbeRel.Core.Interfaces.UserSession.ICurrentUserManager>().SetUser((await app.Resolve<IAuthenticatedLorbeRelApiClient>().GetCurrentUser()).Value);
    }

    /// <summary>
    /// Job: the security score tab's dark web monitor row (DarkWebMonitorViewModel over
    /// DarkWebMonitorSecurityFeature, from the app's container) reads the breach scanner subscription of the signed-in user from the account API through
    /// the breach scanner manager; turning it on enables that subscription there and the score
    /// (SecurityScoreCalculation) sums the rows again, the Threat Protection rows asking the started
    /// service. The row's More options then opens the breach scanner screen in the tab's dashboard, which activates
    /// it as it shows it (the dashboard is built with the tab's wizard and so stops at WPF here: the screen is
    /// activated as it activates it); the screen, told of the signed-in user by the breach scanner's user-change
    /// step, reads the monitor's current state, shows it on and that subscription's open leaks, and clearing one
    /// through its row moves it to the cleared tab. The
    /// score's announce to the tab fails here (its wizard's progress ring builds a WPF Point). The breach
    /// scanner flag is the remote config's.
    /// </summary>
    [Fact]
    public async Task TheDarkWebMonitorRowTurnsOnTheUsersBreachScannerSubscription()
    {
        using var api = new AccountApi();
        using var threatProtection = ThreatProtectionService.Configuration.ContainerProvider.BuildContainer();
        threatProtection.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ThreatProtectionService.Configuration.ContainerProvider.Channel}"));
        // The app runs as LorbeRel.exe: the sign-in's user-change steps reach the in-app notification bell, whose
        // icon fallback reads its WPF resources.
        using var appEntryAssembly = new AppEntryAssembly();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-score-").FullName);
        using var app = ClientContainer.Build(b =>
        {
            AccountApiAt(b, api.Address);
            b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>()); // over the native analytics library (moosebridalia)
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>()); // the row's clicks, over the same library
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.WindowsRegistry.IRegistryFacade>()); // Windows' registry (the breach scanner's password-manager check)
        });
        app.Resolve<Microsoft.Extensions.Configuration.IConfiguration>()["BreachScannerEnabled"] = "true";
        // The score below counts the Internet kill switch (kept in the machine's settings) and auto-connect at start off.
        await app.Resolve<LorbeRel.Core.Models.Settings.IInternetKillSwitchConfigStore>().SetIsEnabled(false);
        app.Resolve<IAppSettingsManager>().Save(s => s.AutoConnect = false);
        IpcOptions.Instance.PipesPattern = ThreatProtectionService.Configuration.ContainerProvider.Channel + "*";
        await app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>().InitialSetup();
        // The breach scanner screen, built with the score tab before anyone signs in.
        var screen = app.Resolve<LorbeRel.Application.ViewModels.BreachScanner.BreachScannerViewModel>();
        await SignIn(app);
        // The sign-in's user-change steps run on the thread pool: the breach scanner's tells the screen of the
        // user, which checks the subscription (off).
        for (var waited = 0; waited < 600 && screen.BreachScannerEnabled != false; waited++)
        {
            await Task.Delay(100);
        }

        Assert.True(screen.UserSubscriptionActive);
        Assert.False(screen.BreachScannerEnabled);

        // The security score tab's dark web monitor row, as its score page lists the rows.
        var row = app.Resolve<IEnumerable<LorbeRel.Application.Core.ViewModels.SecurityScore.ISecurityFeatureViewModel>>()
            .OfType<LorbeRel.Application.Core.ViewModels.SecurityScore.Features.DarkWebMonitorViewModel>().Single();
        var score = app.Resolve<ISecurityScore>();
        await ((Caliburn.Micro.IActivate)row).ActivateAsync();
        Assert.True(row.FeatureIsAvailable);
        await IpcTestWait.For(() => row.DarkWebMonitorThreeState == false);

        await row.ToggleFeature();

        var patch = Assert.Single(api.Sent("/v1/breach-scanner/subscriptions/3"));
        Assert.Equal(("PATCH", "Bearer token-7"), (patch.Method, patch.Authorization));
        Assert.Contains("\"enabled\":true", patch.Body);
        Assert.True(await app.Resolve<IDarkWebMonitorSecurityFeature>().IsEnabled());
        Assert.True(app.Resolve<IAppSettingsManager>().Get().BreachScannerEnabled);
        // The toggle's FeatureScoreChanged: of the available rows (VPN 8, kill switch 2, dark web monitor 2,
        // auto-connect 1) only the dark web monitor is on: 100 * 2 / 13.
        await IpcTestWait.For(() => score.Score == 15);

        row.MoreOptions();
        await ((Caliburn.Micro.IActivate)screen).ActivateAsync();
        var tabs = screen.BreachScannerTabViewModel;
        var leaks = Assert.IsType<LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs.LeaksViewModel>(tabs.ActiveItem);
        await IpcTestWait.For(() => leaks.Breaches.Count == 1 && screen.BreachScannerEnabled == true);
        Assert.Equal(11, leaks.Breaches[0].SourceID);

        ((LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerBreachInteractive)leaks.Breaches[0]).ClearBreach();

        var cleared = Assert.IsType<LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs.ClearedBreachesViewModel>(tabs.Items[1]);
        await IpcTestWait.For(() => cleared.Breaches.Count == 2);
        Assert.Empty(leaks.Breaches);
        tabs.ActiveItem = cleared; // the tab list's selection
        Assert.Equal(new[] { 11, 12 }, ((LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs.ClearedBreachesViewModel)tabs.ActiveItem).Breaches.Select(b => b.SourceID).Order());

        // The screen's switch off and on again; a click while the last one's refresh still loads the leaks is ignored.
        var toggle = screen.ToggleBreachScannerCommand;
        await toggle.ExecuteAsync(null);
        Assert.False(screen.BreachScannerEnabled);
        var held = new TaskCompletionSource();
        api.Held = held.Task;
        await toggle.ExecuteAsync(null);
        Assert.Null(screen.BreachScannerEnabled);
        await toggle.ExecuteAsync(null);
        Assert.True(toggle.ExecutionTask!.IsCompletedSuccessfully);
        held.SetResult();
        await IpcTestWait.For(() => screen.BreachScannerEnabled == true);
    }
}
