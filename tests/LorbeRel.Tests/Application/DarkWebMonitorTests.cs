using System.Net;
using LorbeRel.Infrastructure.Api;
using Autofac;
using LorbeRel.Core.Enums.DarkWebMonitor;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Tests.Ipc;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class DarkWebMonitorTests
{
    /// <summary>
    /// The account API on 127.0.0.1: user 7 (user7@example.com, a running VPN service), the dark web monitor
    /// subscription of that email (id 3, primary: no verification status) with one open breach, which an
    /// acknowledgement archives; a posted email becomes a pending subscription, an email already there answers
    /// 409 with the API's conflict code.
    /// </summary>
    private sealed class AccountApi : IDisposable
    {
        private readonly ApiStandIn _server;
        private readonly List<DarkWebMonitorSubscriptionCoreModel> _subscriptions = new()
        {
            new() { ID = 3, UserID = 7, Email = "user7@example.com", Enabled = true, VerificationStatusContract = null },
        };
        private bool _acknowledged;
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
                ("GET", "/v1/breach-scanner/breaches") => new[] { new DarkWebMonitorBreachCoreModel { SourceID = 11, SubscriptionID = 3, Name = "shop", Description = "", Acknowledged = _acknowledged, CompromisedData = new[] { "password" } } },
                ("POST", "/v1/breach-scanner/breaches/11/acknowledge") when body.Contains("\"subscription_id\":3") => _acknowledged = true,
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
    /// Job: the main screen's dark web monitor tab (HostViewModel) opens on its main page, whose check box runs
    /// its toggle; the email list's Add
    /// email opens its popup (AddEmailViewModel, through DarkWebMonitorPopupHandler), whose Continue sends the
    /// address through DarkWebMonitorManager and the info provider to the account API with the user's token as a
    /// pending subscription and opens the verify popup; the manager reloads the subscriptions and the email list
    /// (EnabledViewModel) shows it beside the account's own (the tab, HostViewModel, reloads them again on the
    /// breach count, which publishes nothing when unchanged); the same address again comes back as an error in the
    /// popup. The account's row opens its tabs screen (TabViewModel): a leak's row moves it to the archive there,
    /// and the tab list's Archive shows it; the tab's breadcrumb link leads back to the main page. The manager and the screens from the app's container, the user signed in
    /// through the user manager (its user-change step tells the tab of the user); the popups' windows are WPF's,
    /// so a stand-in takes them.
    /// </summary>
    [Fact]
    public async Task AnAddedEmailReachesTheApiWithTheUsersTokenAndALeakIsArchived()
    {
        using var api = new AccountApi();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-dwm-").FullName);
        var windows = new MeshnetTests.Windows();
        // The app runs as LorbeRel.exe: the sign-in's user-change steps reach the in-app notification bell, whose
        // icon fallback reads its WPF resources.
        using var appEntryAssembly = new AppEntryAssembly();
        using var app = ClientContainer.Build(b =>
        {
            SecurityScoreTests.AccountApiAt(b, api.Address);
            b.RegisterInstance(windows).As<Caliburn.Micro.IWindowManager>();
            b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>()); // over the native analytics library (moosebridalia)
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>()); // over the same library
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.WindowsRegistry.IRegistryFacade>()); // Windows' registry (the password-manager check)
        });
        app.Resolve<Microsoft.Extensions.Configuration.IConfiguration>()["DarkWebMonitorEnabled"] = "true";
        // The main screen's dark web monitor tab (one of its tabs, a single instance, which the bus's messages
        // reach too; the map tab's need WPF), built with the main screen before anyone signs in; shown, it
        // opens its main page (the breadcrumbs ready, as its view makes them).
        var tabs = new Autofac.Core.TypedService(typeof(LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab));
        Assert.Contains(app.ComponentRegistry.RegistrationsFor(tabs), r => r.Activator.LimitType == typeof(LorbeRel.Application.ViewModels.DarkWebMonitor.HostViewModel));
        var tab = app.Resolve<LorbeRel.Application.ViewModels.DarkWebMonitor.HostViewModel>();
        await SecurityScoreTests.SignIn(app);
        await tab.OnTabInitializingAsync();
        Assert.True(tab.Available);
        tab.SetReady();
        await ((Caliburn.Micro.IActivate)tab).ActivateAsync();
        await tab.OnNavigationRequested();
        Assert.Same(tab.MainViewModel, tab.ActiveCrumb);
        // The sign-in's user-change steps run on the thread pool: the dark web monitor's turns the page's toggle on.
        for (var waited = 0; waited < 600 && tab.MainViewModel.ToggleState != true; waited++)
        {
            await Task.Delay(100);
        }

        Assert.True(tab.MainViewModel.ToggleState);
        // The page's check box shows the monitor's state and runs its toggle.
        Assert.Matches("(?s)OnDarkWebMonitorToggled.{1,80}IsChecked.{1,30}ToggleState.{1,30}OneWay",
            SettingsTests.CompiledView("src/views/darkwebmonitor/mainview.baml"));
        var list = app.Resolve<LorbeRel.Application.ViewModels.DarkWebMonitor.EnabledViewModel>();

        await list.OnAddEmailClick();
        var add = Assert.IsType<LorbeRel.Application.ViewModels.DarkWebMonitor.Popups.AddEmailViewModel>(Assert.Single(windows.Shown));
        add.Email = "new@example.com";
        await add.ContinueButtonClick();

        Assert.Equal(string.Empty, add.EmailValidationError);
        Assert.IsType<LorbeRel.Application.ViewModels.DarkWebMonitor.Popups.VerifyEmailViewModel>(windows.Shown[1]);
        var post = Assert.Single(api.Sent("POST", "/v1/breach-scanner/subscriptions"));
        Assert.Equal("Bearer token-7", post.Authorization);
        Assert.Contains("\"email\":\"new@example.com\"", post.Body);
        Assert.Contains("\"enabled\":false", post.Body);
        Assert.Equal(new[] { ("user7@example.com", 1, false), ("new@example.com", 0, true) }, list.Emails.Select(e => (e.EmailAddress, e.NumberOfLeaks, e.IsUnVerified)));

        await add.ContinueButtonClick();

        Assert.Equal(2, api.Sent("POST", "/v1/breach-scanner/subscriptions").Length);
        Assert.NotEqual(string.Empty, add.EmailValidationError); // the API's conflict, shown in the popup
        Assert.Equal(2, windows.Shown.Count); // and no verify popup

        // The account's row opens its tabs screen on the leaks tab; the leak's row moves it to the archive.
        await list.NavigateToBreachesTabs(list.Emails.Single(e => e.EmailAddress == "user7@example.com"));
        var screen = Assert.IsType<LorbeRel.Application.ViewModels.DarkWebMonitor.TabViewModel>(tab.ActiveCrumb);
        var leaks = Assert.IsType<LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs.LeaksViewModel>(screen.ActiveItem);
        var leak = Assert.Single(leaks.ActiveBreaches);

        await ((LorbeRel.Application.ViewModels.DarkWebMonitor.TabViewModel)leaks.Parent).OnMoveToArchiveClick(leak);

        Assert.Single(api.Sent("POST", "/v1/breach-scanner/breaches/11/acknowledge"));
        await IpcTestWait.For(() => leaks.ActiveBreaches.Length == 0);
        screen.ActiveItem = screen.Items[1]; // the tab list's Archive
        var archive = Assert.IsType<LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs.ArchiveViewModel>(screen.ActiveItem);
        Assert.Equal(11, Assert.Single(archive.ArchivedBreaches).SourceID);

        // The tab's breadcrumb link above the tabs screen (shown while the active page has a parent) leads back to the main page.
        Assert.Same(tab.MainViewModel, screen.ParentCrumb);
        Assert.Matches("OnNavigationRequested.{1,80}ActiveCrumb.ParentCrumb.Title", SettingsTests.CompiledView("src/views/darkwebmonitor/hostview.baml"));
        await tab.OnNavigationRequested(); // the link's click
        Assert.Same(tab.MainViewModel, tab.ActiveCrumb);
        Assert.Same(tab.MainViewModel, tab.ActiveItem);
    }
}
