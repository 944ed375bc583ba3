using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Services.Authentication;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Notifications.Login;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.OAuth.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Infrastructure.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Application;

public class LoginLogoutTests
{
    /// <summary>The account API server: one account (id 7) whose VPN subscription ended yesterday.</summary>
    public class AccountServer : DispatchProxy
    {
        private readonly HashSet<string> _validTokens = new();
        public string? Challenge, Verifier, LoggedOutToken;
        public readonly List<string> Renewals = new();

        public static AccountServer Create() => (AccountServer)(object)Create<IBareLorbeRelApiClient, AccountServer>();

        private AccessToken Issue(string token)
        {
            _validTokens.Add(token);
            return new AccessToken { UserId = 7, Token = token, RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(1) };
        }

        protected override object? Invoke(MethodInfo? method, object?[]? a)
        {
            string Arg(int i) => (string)a![i]!;
            switch (method!.Name)
            {
                case "StartAuthenticateOAuth":
                    Challenge = Arg(2);
                    return Task.FromResult(Result.Ok(new LoginContract { RedirectUri = "https://login.example/start", Attempt = "attempt-1" }));
                case "GetOAuthToken":
                    Verifier = Arg(1);
                    return Task.FromResult(Arg(0) == "attempt-1" && Arg(2) == "exchange-1"
                        ? Result.Ok(Issue("access-1")) : Result.Fail<AccessToken>("bad attempt"));
                case "RenewToken":
                    Renewals.Add(Arg(0));
                    return Task.FromResult(LoggedOutToken == null && Arg(0) == "renew-1" ? Issue("access-2") : null);
                case "GetCurrentUser":
                    return Task.FromResult(_validTokens.Contains(Arg(0))
                        ? Result.Ok(new LorbeRel.Core.Models.Users.Contracts.User { Id = 7, Username = "user7" })
                        : Result.Fail<LorbeRel.Core.Models.Users.Contracts.User>("unauthorized", 401));
                case "GetServicesCredentials":
                    return Task.FromResult(Result.Ok(new ServicesCredentials("u7", "p7", "")));
                case "GetUserServices":
                    IList<UserService> services = new List<UserService>
                    {
                        new() { CreatedAt = DateTime.UtcNow.AddDays(-30), ExpiresAt = DateTime.UtcNow.AddDays(-1), Service = new LorbeRel.Core.Models.Users.Contracts.Service { Name = "VPN", Type = ServiceType.Vpn } },
                    };
                    return Task.FromResult(Result.Ok(services));
                case "Logout":
                    LoggedOutToken = Arg(0);
                    _validTokens.Clear();
                    return Task.FromResult(Result.Ok());
                default:
                    throw new NotSupportedException(method.Name);
            }
        }
    }

    internal sealed class TempPaths(string root) : IDirectoryPathProvider
    {
        public string GetProgramDataPath() => root;
        public string GetServiceVersionPath() => root;
    }

    /// <summary>The app settings as 040 stacks them (cached repository over the settings file), read afresh from the folder.</summary>
    internal static AppSettingsManager StoredSettings(string root) => new(StoredRepository(root));

    internal static CachedSettingsRepository StoredRepository(string root)
    {
        var paths = new TempPaths(root);
        return new CachedSettingsRepository(
            new ServiceRemoteSettingsProvider(new SettingsKeyValueAccessor(paths, new JsonSerializer()), paths));
    }

    /// <summary>
    /// The settings file is written in the background, and a read at the moment of a write makes
    /// that write fail, so the file is read only once it has been still for 200 ms (at most 5 s).
    /// </summary>
    internal static async Task<SettingsDto> StoredOnceWritten(string root, Func<SettingsDto, bool> written)
    {
        var file = Path.Combine(root, "settings-values.json");
        for (var i = 0; i < 50; i++)
        {
            await Task.Delay(100);
            if (File.Exists(file) && DateTime.UtcNow - File.GetLastWriteTimeUtc(file) > TimeSpan.FromMilliseconds(200)
                && written(StoredSettings(root).Get()))
            {
                break;
            }
        }

        return StoredSettings(root).Get();
    }

    private static IContainer StartApp(AccountServer server, string root)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule(new AuthenticationModule());
        builder.RegisterInstance((IBareLorbeRelApiClient)(object)server);
        builder.RegisterInstance(StoredSettings(root)).As<IAppSettingsManager>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        return builder.Build();
    }

    /// <summary>
    /// Job 1: sign-in through the browser flow keeps its session across a restart (renew token in
    /// the settings), the expired account stays expired, and logout ends the session for good.
    /// </summary>
    [Fact]
    public async Task SignInSurvivesARestartKeepsTheAccountExpiredAndLogoutEndsIt()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-login-").FullName;
        var server = AccountServer.Create();

        using (var app = StartApp(server, root))
        {
            var authenticator = app.Resolve<IAuthenticator>();
            Assert.Equal("https://login.example/start", (await authenticator.LoginInitiated()).Url);

            // The browser comes back through the deep link with the exchange token.
            var flow = app.Resolve<IOAuthFlowHandler>();
            flow.SetExchangeToken("exchange-1");
            var token = await flow.GetCurrentAttemptAccessToken(default);
            Assert.True(token.Success);
            var challenge = Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(server.Verifier!)))
                .TrimEnd('=').Replace('+', '-').Replace('/', '_');
            Assert.Equal(server.Challenge, challenge);
            await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(token.Value);

            var user = (await authenticator.GetCurrentUser()).User;
            Assert.Equal(7, user.Id);
            Assert.False(user.IsSubscriptionActive());
            Assert.True(user.IsVpnSubscriptionExpired());
        }

        await StoredOnceWritten(root, s => s.RenewalToken == "renew-1");
        using (var app = StartApp(server, root))
        {
            var authenticator = app.Resolve<IAuthenticator>();
            var user = (await authenticator.GetCurrentUser()).User;
            Assert.Equal((7, false), (user.Id, user.IsSubscriptionActive()));
            Assert.Equal(new[] { "renew-1" }, server.Renewals);

            Assert.Equal("true", await authenticator.UnAuthenticate());
            Assert.Equal("access-2", server.LoggedOutToken);
            Assert.Equal(ApiResultType.TokenError, (await authenticator.GetCurrentUser()).ResultType);
        }

        Assert.Null((await StoredOnceWritten(root, s => s.RenewalToken == null)).RenewalToken);
        using (var app = StartApp(server, root))
        {
            Assert.Equal(ApiResultType.TokenError, (await app.Resolve<IAuthenticator>().GetCurrentUser()).ResultType);
        }
    }

    /// <summary>
    /// The login screen's sign-in (UserLoginService as 040 registers it): the stored session is
    /// authorized (its run-out access token renewed), the account's user is read and announced.
    /// </summary>
    [Fact]
    public async Task LoginScreenSignInReadsAndAnnouncesTheAccountsUser()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-signin-").FullName;
        using var app = StartApp(AccountServer.Create(), root);
        var tokens = app.Resolve<IUserTokenProvider>();
        await tokens.OverrideTokenAsync(new AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(-1) });
        var events = new InProcessEventFacade();
        var announced = new List<int>();
        events.Subscribe<BrareVan.LorbeRel.Security.Messages.Login.UserLoggedIn>((e, _) => { announced.Add(e.User.Id); return Task.CompletedTask; });
        var authorizer = new LorbeRelAuthorizer(tokens, app.Resolve<BrareVan.LorbeRel.Security.Contracts.Tokens.ITokenService>());
        var signedIn = new SignedInUser();
        var userManager = new LorbeRel.Application.Services.UserSession.CurrentUserManager(app.Resolve<ILifetimeScope>(), signedIn,
            new BrareVan.LorbeRel.Infrastructure.States.StateRegistry(NullLogger<BrareVan.LorbeRel.Infrastructure.States.StateRegistry>.Instance),
            NullLogger<LorbeRel.Application.Services.UserSession.CurrentUserManager>.Instance);
        var logout = new LogoutHandler(userManager, tokens, new BrareVan.LorbeRel.Vpn.Services.VpnConnectionStateService(events), events,
            signedIn, authorizer, new InProcessPipeHub(), NullLogger<LogoutHandler>.Instance);
        var login = new LorbeRel.Application.UIServices.Login.UserLoginService(events, authorizer,
            new UserDataRetriever(app.Resolve<IAuthenticator>()), NullLogger<LorbeRel.Application.UIServices.Login.UserLoginService>.Instance, logout);

        Assert.Equal(LorbeRel.Application.UIServices.Login.LoginAttemptResult.Success, await login.AttemptUserLogin());
        Assert.Equal(new[] { 7 }, announced);
    }

    /// <summary>
    /// The browser comes back from the sign-in page through the login deep link: its exchange token
    /// completes the attempt the login screen started, and the user is signed in and announced.
    /// </summary>
    [Fact]
    public async Task LoginDeepLinkFromTheBrowserSignsTheUserIn()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-deeplink-").FullName;
        using var app = StartApp(AccountServer.Create(), root);
        await app.Resolve<IAuthenticator>().LoginInitiated();
        await using var scope = app.BeginLifetimeScope(b =>
        {
            b.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
            foreach (var type in new[] { typeof(SignedInUser), typeof(BrareVan.LorbeRel.Infrastructure.States.StateRegistry),
                typeof(LorbeRel.Application.Services.UserSession.CurrentUserManager), typeof(BrareVan.LorbeRel.Vpn.Services.VpnConnectionStateService),
                typeof(InProcessPipeHub), typeof(LorbeRelAuthorizer), typeof(UserDataRetriever), typeof(LogoutHandler),
                typeof(LorbeRel.Application.UIServices.Login.UserLoginService), typeof(LorbeRel.Application.UIServices.Login.DeepLinkLoginHandler) })
            {
                b.RegisterType(type).AsImplementedInterfaces().SingleInstance();
            }
        });
        var events = scope.Resolve<IEventFacade>();
        var announced = new List<int>();
        events.Subscribe<BrareVan.LorbeRel.Security.Messages.Login.UserLoggedIn>((e, _) => { announced.Add(e.User.Id); return Task.CompletedTask; });

        await events.PublishAsync(new LorbeRel.Core.Messages.DeepLink.DeepLinkCalled(new Uri("lorberel://login?action=login&status=success&exchange_token=exchange-1")));

        Assert.Equal(new[] { 7 }, announced);
        Assert.Equal("access-1", await app.Resolve<IUserTokenProvider>().GetCurrentTokenAsync());
    }

    /// <summary>
    /// Logging out from the settings screen is the user's own logout: the session and its stored
    /// renew token are gone, and no login error screen follows.
    /// </summary>
    [Fact]
    public async Task LogoutFromSettingsClearsTheSessionWithoutALoginError()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-logout-").FullName;
        using var app = StartApp(AccountServer.Create(), root);
        var tokens = app.Resolve<IUserTokenProvider>();
        await tokens.OverrideTokenAsync(new AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(1) });
        var signedIn = new SignedInUser();
        var userManager = new LorbeRel.Application.Services.UserSession.CurrentUserManager(app.Resolve<ILifetimeScope>(), signedIn,
            new BrareVan.LorbeRel.Infrastructure.States.StateRegistry(NullLogger<BrareVan.LorbeRel.Infrastructure.States.StateRegistry>.Instance),
            NullLogger<LorbeRel.Application.Services.UserSession.CurrentUserManager>.Instance);
        await userManager.SetUser(new LorbeRel.Core.Models.Authentication.User(7, new Credentials("user", new System.Security.SecureString()), "user"));
        var events = new InProcessEventFacade();
        var seen = new List<string>();
        events.Subscribe<UserUnauthenthicated>((_, _) => { seen.Add("signed out"); return Task.CompletedTask; });
        events.Subscribe<LoginScreenError>((_, _) => { seen.Add("login error"); return Task.CompletedTask; });
        var logout = new LogoutHandler(userManager, tokens, new BrareVan.LorbeRel.Vpn.Services.VpnConnectionStateService(events), events,
            signedIn, new LorbeRelAuthorizer(tokens, app.Resolve<BrareVan.LorbeRel.Security.Contracts.Tokens.ITokenService>()), new InProcessPipeHub(),
            NullLogger<LogoutHandler>.Instance);

        await logout.Handle(new LogoutRequested(LogoutOrigin.AppSettingsLogout), default);
        await logout.WaitForFullyLoggedOut();

        Assert.Equal(new[] { "signed out" }, seen);
        Assert.False(signedIn.IsLoggedIn());
        Assert.Null(await tokens.GetCurrentTokenAsync());
        Assert.Null((await StoredOnceWritten(root, s => s.RenewalToken == null)).RenewalToken);
    }
}
