using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Services.Authentication;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.ViewModels.Settings;
using LorbeRel.Application.ViewModels.Settings.General;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.OAuth.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Views.Launch;

namespace LorbeRel.Tests.Application;

// The app's entry assembly (SandboxAssembliesCache) is set here, so this runs apart from the started services.
[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class LoginLogoutTests
{
    /// <summary>The account API server on 127.0.0.1: one account (id 7) whose VPN subscription ended yesterday
    /// (unless the test's own call makes it run for another month).</summary>
    public sealed class AccountServer : IDisposable
    {
        private readonly ApiStandIn _server;
        private readonly HashSet<string> _validTokens = new();
        private readonly bool _vpnActive, _threatProtection;
        public Uri Address => _server.Address;

        public AccountServer(bool vpnActive = false, bool threatProtection = false)
        {
            (_vpnActive, _threatProtection) = (vpnActive, threatProtection);
            _server = new ApiStandIn(Answer);
        }

        private (int, object?) Answer(HttpListenerRequest request, string form)
        {
            var bearer = request.Headers["Authorization"]?.Replace("Bearer ", "");
            AccessToken Issue(string token)
            {
                _validTokens.Add(token);
                return new AccessToken { UserId = 7, Token = token, RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(1) };
            }

            switch (request.Url!.AbsolutePath)
            {
                case "/v1/users/oauth/login":
                    return (200, new LoginContract { RedirectUri = "https://login.example/start", Attempt = "attempt-1" });
                case "/v1/users/oauth/token":
                    return request.QueryString["attempt"] == "attempt-1" && request.QueryString["exchange_token"] == "exchange-1"
                        ? (200, Issue("access-1")) : (400, null);
                case "/v1/users/tokens/renew":
                    return form == "renewToken=renew-1" ? (200, Issue("access-2")) : (401, null);
                case "/v1/users/current":
                    return _validTokens.Contains(bearer!) ? (200, new User { Id = 7, Username = "user7" }) : (401, null);
                case "/v1/users/services":
                    return (200, new List<UserService> { new() { CreatedAt = DateTime.UtcNow.AddDays(-30), ExpiresAt = DateTime.UtcNow.AddDays(_vpnActive ? 30 : -1), Service = new LorbeRel.Core.Models.Users.Contracts.Service { Name = "VPN", Type = ServiceType.Vpn } } }
                        .Concat(_threatProtection ? [new() { CreatedAt = DateTime.UtcNow.AddDays(-30), ExpiresAt = DateTime.UtcNow.AddDays(30), Service = new LorbeRel.Core.Models.Users.Contracts.Service { Name = "Threat Protection", Type = ServiceType.ThreatProtection } }] : []).ToList());
                case "/v1/users/services/credentials":
                    return (200, new ServicesCredentials("u7", "p7", ""));
                default:
                    return (404, null);
            }
        }

        public void Dispose() => _server.Dispose();
    }

    /// <summary>
    /// The client's container as its start builds it (ClientContainer), standing in for: the account API
    /// (the real BareLorbeRelApiClient on an HttpClient to the stand-in server: the app's API address is a
    /// constant, Consts.DefaultBaseUrl), the analytics SDK (BridaLiaAnalytics calls its native library,
    /// not built here, through wrappers it makes itself).
    /// </summary>
    internal static IContainer StartApp(AccountServer server, Action<ContainerBuilder>? outsideHosts = null) => ClientContainer.Build(b =>
    {
        outsideHosts?.Invoke(b);
        b.Register(c => new BareLorbeRelApiClient(c.Resolve<Lazy<LorbeRel.Core.Interfaces.Servers.Api.IServerProvider>>(),
            new HttpClient { BaseAddress = server.Address })).As<IBareLorbeRelApiClient>().SingleInstance();
        b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>());
    });

    /// <summary>
    /// Job: Log in starts the sign-in attempt with the account API, whose page the browser opens (the login
    /// screen's command, AuthenticationFlowService -> IdentityResolver, first reaches LoginStateHandler, a
    /// WPF timer, so the test starts from the attempt, IAuthenticator). The page's return link starts a
    /// second app, whose ApplicationProxy.CreateOrInvoke hands it over the pipe to the first one's proxy,
    /// which calls App.InvokeRunningInstance on WPF's dispatcher: that call fails here and breaks the
    /// pipe, so the test makes it (on the container's bootstrapper), and the link goes through
    /// ExternalArgsInitializeStrategy, DeepLinkLoginHandler and UserLoginService. The General tab, one of
    /// the settings tabs the container hands the settings screen, hosts the LogoutViewModel whose Log out
    /// signs the user out.
    /// </summary>
    [Fact]
    public async Task BrowserSignInReturnsThroughTheLoginLinkAndGeneralSettingsLogsOut()
    {
        using var server = new AccountServer();
        using var app = StartApp(server);
        Assert.Equal("https://login.example/start", (await app.Resolve<IAuthenticator>().LoginInitiated()).Url);

        var link = "lorberel://login?action=login&status=success&exchange_token=exchange-1";
        var appId = Guid.NewGuid().ToString();
        using var first = new ApplicationProxy();
        Assert.True(await first.CreateOrInvoke(appId, []));
        var wpfApp = (App)RuntimeHelpers.GetUninitializedObject(typeof(App));
        first.ListenForInvoke(wpfApp);
        await Assert.ThrowsAnyAsync<IOException>(() => new ApplicationProxy().CreateOrInvoke(appId, [link]));
        var bootstrapper = RuntimeHelpers.GetUninitializedObject(typeof(AppBootstrapper));
        typeof(LorbeRel.Configuration.Ioc.AutofacBootstrapping.AutofacBootstrapper).GetField("_melranexContainer", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(bootstrapper, new LorbeRel.Startup.MelranexContainer(app));
        typeof(App).GetField("_bootstrapper", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, bootstrapper);
        await (Task)typeof(App).GetMethod("InvokeRunningInstance")!.Invoke(wpfApp, [new[] { link }])!;

        var user = app.Resolve<ICurrentUser>();
        await LorbeRel.Tests.Ipc.IpcTestWait.For(user.IsLoggedIn);
        Assert.Equal("access-1", await app.Resolve<IUserTokenProvider>().GetCurrentTokenAsync());

        var logout = app.Resolve<IEnumerable<ISettingsTab>>().OfType<GeneralSettingsViewModel>().Single().Logout;
        await ((Caliburn.Micro.IActivate)logout).ActivateAsync();
        Assert.Equal("user7", logout.CurrentUserViewModel.Username);
        await logout.LogoutCommand.ExecuteAsync(null);
        await app.Resolve<ILogoutHandler>().WaitForFullyLoggedOut();
        Assert.False(user.IsLoggedIn());
        Assert.Null(await app.Resolve<IUserTokenProvider>().GetCurrentTokenAsync());
    }

    /// <summary>
    /// The expired account signed in again from its stored session (its run-out access token renewed) is
    /// signed in with its VPN subscription expired, which the expiry screens show.
    /// </summary>
    [Fact]
    public async Task ExpiredAccountSignedInFromItsStoredSessionStaysExpired()
    {
        using var server = new AccountServer();
        using var app = StartApp(server);
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(-1) });

        Assert.Equal(LoginAttemptResult.Success, await app.Resolve<IUserLoginService>().AttemptUserLogin());
        var user = app.Resolve<ICurrentUser>();
        Assert.True(user.IsLoggedIn());
        Assert.True(user.IsVpnSubscriptionExpired());
        Assert.False(user.IsVpnSubscriptionActive());
    }
}
