using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Messages.Login;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Commands.Login;
using LorbeRel.Application.Services.Authentication;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.ViewModels.Settings.General;
using ISettingsTab = LorbeRel.Application.ViewModels.Settings.ISettingsTab;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.OAuth.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace LorbeRel.Tests.Application;

public class LoginLogoutTests
{
    /// <summary>The account API server on 127.0.0.1: one account (id 7) whose VPN subscription ended yesterday.</summary>
    public sealed class AccountServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly HashSet<string> _validTokens = new();
        public readonly Uri Address;

        public AccountServer()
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
                var (status, body) = Answer(context.Request);
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body == null ? "" : ApiJson.Serialize(body));
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        private (int, object?) Answer(HttpListenerRequest request)
        {
            var bearer = request.Headers["Authorization"]?.Replace("Bearer ", "");
            var form = new StreamReader(request.InputStream).ReadToEnd();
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
                    return (200, new List<UserService> { new() { CreatedAt = DateTime.UtcNow.AddDays(-30), ExpiresAt = DateTime.UtcNow.AddDays(-1), Service = new LorbeRel.Core.Models.Users.Contracts.Service { Name = "VPN", Type = ServiceType.Vpn } } });
                case "/v1/users/services/credentials":
                    return (200, new ServicesCredentials("u7", "p7", ""));
                default:
                    return (404, null);
            }
        }

        public void Dispose() => _listener.Close();
    }

    /// <summary>The default browser: it opens the sign-in page it is handed.</summary>
    private sealed class Browser : IBrowser
    {
        public readonly List<string> Opened = new();
        public Task<bool> Open(string url) { Opened.Add(url); return Task.FromResult(true); }
        public Task OpenTrustedUrl(string url) => Open(url);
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

    /// <summary>
    /// The sign-in's classes as 040's AuthenticationModule, CoreModule and CommandModule register them, over
    /// the account API client pointed at the stand-in server, the default browser's stand-in and the kill
    /// switch settings with the kill switch off (the service-side settings are not reached then).
    /// </summary>
    private static IContainer StartApp(AccountServer server, Browser browser, string root)
    {
        var builder = new ContainerBuilder();
        RegisterGeneralSettings(builder);
        builder.RegisterModule(new AuthenticationModule());
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        // The server list (its provider) is not read by the sign-in.
        builder.RegisterInstance(new BareLorbeRelApiClient(new Lazy<LorbeRel.Core.Interfaces.Servers.Api.IServerProvider>(() => null!),
            new HttpClient { BaseAddress = server.Address })).As<IBareLorbeRelApiClient>();
        builder.RegisterInstance(StoredSettings(root)).As<IAppSettingsManager>();
        builder.RegisterInstance(browser).As<IBrowser>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        builder.RegisterInstance(NullLoggerFactory.Instance).As<ILoggerFactory>();
        builder.RegisterInstance(InterfaceFake.Of<FendaTo.Core.Interfaces.IDeveloperAnalytics>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>());
        var killSwitchOff = new ServiceCollection().AddOptions<InternetKillSwitchConfig>().Services.BuildServiceProvider()
            .GetRequiredService<IOptionsMonitor<InternetKillSwitchConfig>>();
        builder.Register(c => new KillSwitchSettingsManager(null!, null!, new InternetKillSwitchConfigStore(null!, killSwitchOff), null!,
            c.Resolve<IAppSettingsManager>(), new global::Liberation.Configuration.SandboxAssembliesCacheProvider(), c.Resolve<IEventFacade>(),
            NullLogger<KillSwitchSettingsManager>.Instance)).As<IKillSwitchSettingsManager>().SingleInstance();
        foreach (var type in new[] { typeof(SignedInUser), typeof(BrareVan.LorbeRel.Infrastructure.States.StateRegistry),
            typeof(LorbeRel.Application.Services.UserSession.CurrentUserManager), typeof(BrareVan.LorbeRel.Vpn.Services.VpnConnectionStateService),
            typeof(InProcessPipeHub), typeof(LorbeRelAuthorizer), typeof(UserDataRetriever), typeof(IdentityResolver),
            typeof(UserLoginService), typeof(DeepLinkLoginHandler), typeof(CommandFactory), typeof(KillSwitchAuthState),
            typeof(AuthenticationFlowService) })
        {
            builder.RegisterType(type).AsImplementedInterfaces().SingleInstance();
        }

        builder.RegisterType<NotifyUserLoggedInCommand>().SingleInstance();
        builder.RegisterType<LogoutHandler>().AsSelf().As<ILogoutHandler>().SingleInstance();
        return builder.Build();
    }

    /// <summary>
    /// Settings -> General as the start registers it: the tab (UIModule, a settings tab), its parts (UIModule,
    /// UpdaterModule, InfrastructureModule's BackgroundProcessManager) and the app's options and settings
    /// stores (SettingsInfrastructureModule). Stood in: what opens windows or dialogs (message boxes, navigator,
    /// dialogs, theme, translations), Windows' start-up entry, the diagnostics program, and the parts off the
    /// log-out path that need the service, the updater or Meshnet. Log out with the kill switch and the VPN
    /// off asks nothing.
    /// </summary>
    private static void RegisterGeneralSettings(ContainerBuilder builder)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? Directory.CreateTempSubdirectory("lorberel-local-").FullName);
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(SettingsInfrastructureModule).Assembly, Environment.ProcessPath);
        typeof(SettingsInfrastructureModule).GetMethod("RegisterConfiguration", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, new object[] { builder });
        builder.Singletons()
            .Add<GeneralSettingsViewModel, ISettingsTab>(null, false, true, false)
            .Add<LorbeRel.Application.ViewModels.Expiration.CreditCardExpirationViewModel>()
            .Add<AppLanguageViewModel>()
            .Add<BackgroundProcessViewModel>()
            .Add<MeshnetSettingsViewModel>()
            .Add<AppThemeViewModel>()
            .Add<DiagnosticsViewModel>()
            .Add<BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels.DataConsentSettingsViewModel>()
            .Add<LogoutViewModel, IOnUserChange>(null, false, true, false)
            .Add<LorbeRel.Application.ViewModels.Settings.AppVersionViewModel>()
            .Add<LorbeRel.Application.UIServices.Expiration.CreditCardExpirationAlertController, LorbeRel.Application.UIServices.Expiration.ICreditCardExpirationAlertController>()
            .Add<UpdateInfoViewModel>()
            .Add<LorbeRel.Application.UIServices.Update.UpdateInfoDialogManager>(null, true, false, false)
            .Add<SettingsIcon, BrareVan.LorbeRel.Shell.Abstractions.Settings.ISettingsIcon>()
            .Add<LorbeRel.Application.ViewModels.Settings.Account.AccountIconState, BrareVan.LorbeRel.Shell.Abstractions.Settings.IAccountIconState>()
            .Add<LorbeRel.Application.Services.Updates.Handlers.Notifications.ShellUpdateService>(null, true, false, false)
            .Add<LorbeRel.Application.Services.BackgroundProcess.BackgroundProcessManager>(asImplementedInterfaces: true)
            .Add<LorbeRel.Infrastructure.Settings.AppStartupManager, IAppStartupManager>()
            .Add<LorbeRel.Application.UIServices.Localization.LocalizationManager, LorbeRel.Application.UIServices.Localization.ILocalizationManager>()
            .Add<LorbeRel.Application.UIServices.Localization.LanguageRepository, LorbeRel.Application.UIServices.Localization.ILanguageRepository>()
            .Add<LorbeRel.Infrastructure.WindowsSettings.UserDeviceSettingsProvider, LorbeRel.Core.Localization.IUserDeviceSettingsProvider>()
            .Add<LorbeRel.FeatureConfig.Configs.FeatureConfigFacade, LorbeRel.Core.Interfaces.FeatureConfig.IFeatureConfigFacade>()
            .Add<FendaTo.BridaLia.BridaLiaUiEvents, FendaTo.BridaLia.Interfaces.IBridaLiaUiEvents>()
            .Add<LorbeRel.Application.UIServices.Settings.MeshnetSettingsManager, IMeshnetSettingsManager>();
        // The app's event facade over the in-process bus, as 030's AppServicesModule registers it.
        builder.RegisterType<LorbeRel.Application.EventFacade>().As<LorbeRel.Core.Interfaces.IEventFacade>().SingleInstance();
        builder.RegisterInstance(new global::Liberation.Configuration.SandboxAssembliesCacheProvider()).As<global::Liberation.Configuration.ISandboxAssembliesCacheProvider>();
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.MessageBoxes.IMessageBoxesHandler>());
        builder.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.Shell.Abstractions.Navigation.INavigator>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService>());
        builder.RegisterInstance(InterfaceFake.Of<BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes.IThemeManager>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>());
        builder.RegisterInstance(InterfaceFake.Of<global::Liberation.OS.Startup.IAppStartup>());
        builder.RegisterInstance(InterfaceFake.Of<IDiagnosticsLauncher>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Bus.IMessagingBus>());
        builder.RegisterInstance(InterfaceFake.Of<IServiceSettingsManager>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Updates.IAppUpdateChecker>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Meshnet.IMeshnetService>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Meshnet.IMeshnetAvailabilityChecker>());
    }

    /// <summary>
    /// Job: the login screen's Log in opens the sign-in page in the browser; the browser comes back through the
    /// login link (the running app publishes it as DeepLinkCalled), which signs the user in; Settings -> General
    /// -> Log out then ends the session for good.
    /// </summary>
    [Fact]
    public async Task BrowserSignInReturnsThroughTheLoginLinkAndGeneralSettingsLogsOut()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-login-").FullName;
        using var server = new AccountServer();
        var browser = new Browser();
        using var app = StartApp(server, browser, root);
        var events = app.Resolve<IEventFacade>();
        var loginStates = new List<string>();
        events.Subscribe<LoginInitialized>((_, _) => { loginStates.Add("initialized"); return Task.CompletedTask; });
        events.Subscribe<LoginFlowBrowserOpened>((_, _) => { loginStates.Add("browser opened"); return Task.CompletedTask; });

        await app.Resolve<IAuthenticationFlowService>().OpenLoginBrowser(default);
        Assert.Equal(new[] { "https://login.example/start" }, browser.Opened);
        Assert.Equal(new[] { "initialized", "browser opened" }, loginStates);

        await events.PublishAsync(new DeepLinkCalled(new Uri("lorberel://login?action=login&status=success&exchange_token=exchange-1")));
        var user = app.Resolve<ICurrentUser>();
        Assert.True(user.IsLoggedIn());
        Assert.Equal("access-1", await app.Resolve<IUserTokenProvider>().GetCurrentTokenAsync());

        var general = Assert.IsType<GeneralSettingsViewModel>(Assert.Single(app.Resolve<IEnumerable<ISettingsTab>>()));
        Assert.Same(app.Resolve<LogoutViewModel>(), general.Logout);
        await ((Caliburn.Micro.IActivate)general.Logout).ActivateAsync();
        Assert.Equal("user7", general.Logout.CurrentUserViewModel.Username);
        await general.Logout.LogoutCommand.ExecuteAsync(null);
        await app.Resolve<ILogoutHandler>().WaitForFullyLoggedOut();
        Assert.False(user.IsLoggedIn());
        Assert.Null(await app.Resolve<IUserTokenProvider>().GetCurrentTokenAsync());
        Assert.Null((await StoredOnceWritten(root, s => s.RenewalToken == null)).RenewalToken);
    }

    /// <summary>
    /// The expired account signed in again from its stored session (its run-out access token renewed) is
    /// signed in with its VPN subscription expired, which the expiry screens show.
    /// </summary>
    [Fact]
    public async Task ExpiredAccountSignedInFromItsStoredSessionStaysExpired()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-signin-").FullName;
        using var server = new AccountServer();
        using var app = StartApp(server, new Browser(), root);
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(-1) });

        Assert.Equal(LoginAttemptResult.Success, await app.Resolve<IUserLoginService>().AttemptUserLogin());
        var user = app.Resolve<ICurrentUser>();
        Assert.True(user.IsLoggedIn());
        Assert.True(user.IsVpnSubscriptionExpired());
        Assert.False(user.IsVpnSubscriptionActive());
    }
}
