using System.Reflection;
using Autofac;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.UrlMonitor;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ThreatProtectionTests
{
    /// <summary>The app's Threat Protection clients, from the app's container, against the started service.</summary>
    [Fact]
    public async Task SettingsTheAppSendsReachTheThreatProtectionServiceOverItsPipe()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));

        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
        using var app = ClientContainer.Build();
        IpcOptions.Instance.PipesPattern = ContainerProvider.Channel + "*";
        await app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>().InitialSetup();

        await app.Resolve<IThreatProtectionSettingsIpcClient>().SetThreatProtectionSettings(new ThreatProtectionSettings
        {
            ThreatProtectionFolderPath = Path.Combine(Path.GetTempPath(), "tp-app-" + Guid.NewGuid().ToString("N")), WebMonitoringEndpoint = "http://127.0.0.1:2/", IsProd = true,
        });
        var applied = service.Resolve<IThreatProtectionSettings>().Get();
        Assert.Equal(("http://127.0.0.1:2/", true), (applied.UrlMonitoringEndpoint, applied.IsProd));

        // The version query reaches the service's Settings (its version is its entry assembly's, as its start sets it).
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(ThreatProtectionService.Service).Assembly, null!);
        Assert.Equal("1.0.0", await app.Resolve<IThreatProtectionSettingsIpcClient>().GetThreatProtectionVersion());

        // File protection: the app's client reaches the service's FileProtectionIpc through the pipe hub.
        var files = app.Resolve<IFileProtectionIpcClient>();
        await files.Start(deepScanEnabled: false);
        Assert.True(await files.IsStarted());
        Assert.Empty(await files.GetHistory(10, 0)); // malware only: nothing found yet
    }

    /// <summary>
    /// A sign-in from the stored session (as LoginLogoutTests' one), with the entry assembly App.Main sets, of an
    /// account with Threat Protection, while the remote config has Threat Protection on and the app settings file
    /// protection: the user change's steps synchronize Threat Protection, whose file protection starts the Threat
    /// Protection service: its warm-up finds the started service ready, and the app's settings and token reach it.
    /// Windows' service list is not here: the provider over it answers as for a service it doesn't list (Stopped), so
    /// the prelaunch asks the client service (not started here) to start it and goes on. File protection's own start
    /// ends at its first state message, which for a signed-in user reaches the security score: its analytics context
    /// (the native analytics library) and its view models (their progress ring builds a WPF Point) fail here.
    /// </summary>
    [Fact]
    public async Task SignInWithThreatProtectionOnInTheSettingsStartsItOnTheService()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));
        var root = Directory.CreateTempSubdirectory("lorberel-tp-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(root, "LorbeRel", "FeatureConfig")).FullName, "lorberel-threat-protection.json"),
            """{"Version":1,"Configs":[{"Feature":"ThreatProtectionEnabled","Type":"bool","Settings":[{"Value":true,"Weight":1}]}]}""");
        using var appEntryAssembly = new AppEntryAssembly();
        using var server = new LoginLogoutTests.AccountServer(threatProtection: true);
        using var app = LoginLogoutTests.StartApp(server, b => b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Resiliency.IServiceInformationProvider>(
            (name, _) => name == "GetServiceControllerStatus" ? System.ServiceProcess.ServiceControllerStatus.Stopped : null)));
        IpcOptions.Instance.PipesPattern = ContainerProvider.Channel + "*";
        await app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>().InitialSetup();
        // The app's start builds Threat Protection's feature (a startable view model takes it), which keeps each token
        // the provider announces; the test's container starts no startables.
        var feature = app.Resolve<IThreatProtectionFeature>();
        var settings = app.Resolve<IAppSettingsManager>();
        var fileProtection = settings.Get().ThreatProtectionFileProtectionEnabled;
        try
        {
            settings.Save(s => s.ThreatProtectionFileProtectionEnabled = true);
            await app.Resolve<LorbeRel.Core.Interfaces.Authentication.IUserTokenProvider>().OverrideTokenAsync(new LorbeRel.Core.Models.Authentication.Contracts.AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(-1) });

            Assert.Equal(LorbeRel.Application.UIServices.Login.LoginAttemptResult.Success, await app.Resolve<LorbeRel.Application.UIServices.Login.IUserLoginService>().AttemptUserLogin());

            await IpcTestWait.For(() => feature.ServiceState == ThreatProtectionServiceState.Enabled);
            var applied = service.Resolve<IThreatProtectionSettings>().Get();
            Assert.Equal("https://tp." + await app.Resolve<LorbeRel.Core.Interfaces.Resiliency.IResiliencyUrlGeneric>().Url, applied.UrlMonitoringEndpoint);
            Assert.Equal((await app.Resolve<LorbeRel.Core.Interfaces.Settings.ThreatProtection.IThreatProtectionSettingsProvider>().Get()).ThreatProtectionFolderPath, applied.ThreatProtectionFolderPath);
        }
        finally
        {
            settings.Save(s => s.ThreatProtectionFileProtectionEnabled = fileProtection);
        }
    }

    /// <summary>
    /// Web protection started from the app (token and settings sent, the service's web filter library a stand-in), then a
    /// category switched off on the web page's settings, as its row's check box does; then the Threat Protection tab's
    /// web protection card's check box, clicked while it shows on, runs the card's TurnOff, which stops the service's
    /// web protection.
    /// </summary>
    [Fact]
    public async Task ACategorySwitchedOffOnTheWebPageReachesTheServicesWebFilterAndTheWebCardsBoxTurnsItOff()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));

        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
        using var app = ClientContainer.Build(b =>
        {
            // the analytics SDK over its native library (moosebridalia): the screen-shown event and the categories' context
            b.RegisterInstance(InterfaceFake.Of<FendaTo.BridaLia.Interfaces.IBridaLiaUiEvents>());
            b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>());
        });
        var settings = app.Resolve<IThreatProtectionSettingsIpcClient>();
        await settings.SetThreatProtectionSettings(new ThreatProtectionSettings
        {
            ThreatProtectionFolderPath = Directory.CreateTempSubdirectory("tp-app-").FullName, WebMonitoringEndpoint = "http://127.0.0.1:2/",
        });
        await settings.UpdateToken("token");
        var web = app.Resolve<IWebProtectionService>();
        Assert.True(await web.Start());
        Assert.Equal("1.4.2", await web.GetLibmanglerVersion());

        var page = app.Resolve<ThreatProtectionWebScreenViewModel>();
        await ((Caliburn.Micro.IActivate)page).ActivateAsync();
        var ads = page.SettingsScreen.ThreatCategories.Single(c => c.Category == BlockableCategory.Ads);
        ads.Enabled = false; // the row's check box (bound to Enabled), whose click sends the row
        await page.SettingsScreen.ChangeStatus(ads);

        Assert.False(page.SettingsScreen.ThreatCategories.Single(c => c.Category == BlockableCategory.Ads).Enabled);
        Assert.False(service.Resolve<IUrlProtection>().GetCategories().Single(c => c.Category == "adblock").Enabled);

        // The Threat Protection tab's web protection card: its box shows the card's Enabled one-way, on while web
        // protection runs (the manager's start of a running service publishes Started).
        // The manager asks the service's state through the service's pipes, which discovery finds.
        IpcOptions.Instance.PipesPattern = ContainerProvider.Channel + "*";
        await app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>().InitialSetup();
        var start = app.Resolve<LorbeRel.Application.ViewModels.ThreatProtection.StartScreen.ThreatProtectionStartScreenViewModel>();
        await ((Caliburn.Micro.IActivate)start).ActivateAsync();
        var card = start.ThreatProtectionCards.WebProtectionCard;
        Assert.True(await app.Resolve<IWebProtectionManager>().Start(false, BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.ThreatProtectionFeatureCallerOrigin.Application));
        Assert.True(card.Enabled);
        Assert.Matches("(?s)IsChecked.{1,30}Enabled.{1,30}OneWay",
            SettingsTests.CompiledView("src/views/threatprotection/cards/webprotectioncardview.baml"));

        await card.TurnOff(); // the box's click while it shows on (EnabledClicked)

        Assert.False(await web.IsStarted());
        Assert.False(card.Enabled);
    }

    /// <summary>
    /// The security score's Threat Protection row (from the score page's rows): its check box shows the row's state
    /// and runs its toggle, which turns Threat Protection on; a user who has not seen Threat Protection's intro is
    /// sent to its tab to switch it there (the intro first), and the row shows off meanwhile. The intro flag is the
    /// machine-wide app settings'.
    /// </summary>
    [Fact]
    public async Task TheScoreRowsCheckBoxSwitchesThreatProtection()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
        using var app = ClientContainer.Build(b =>
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>())); // the row's clicks, over the native analytics library
        var settings = app.Resolve<IAppSettingsManager>();
        var introShowed = settings.Get().ThreatProtectionIntroShowed;
        try
        {
            settings.Save(s => s.ThreatProtectionIntroShowed = false);
            var asked = new List<object>();
            var events = app.Resolve<LorbeRel.Core.Interfaces.IEventFacade>();
            events.Subscribe<LorbeRel.Core.Messages.ThreatProtection.ToggleThreatProtectionMessage>((m, _) => { asked.Add(m); return Task.CompletedTask; });
            var row = app.Resolve<IEnumerable<LorbeRel.Application.Core.ViewModels.SecurityScore.ISecurityFeatureViewModel>>()
                .OfType<LorbeRel.Application.Core.ViewModels.SecurityScore.Features.ThreatProtectionScoreViewModel>().Single();
            await ((Caliburn.Micro.IActivate)row).ActivateAsync();
            await IpcTestWait.For(() => row.ThreatProtectionThreeState == false);
            Assert.Matches("(?s)ToggleFeature.{1,80}IsChecked.{1,30}ThreatProtectionThreeState.{1,30}OneWay",
                SettingsTests.CompiledView("src/views/securityscore/features/threatprotectionscoreview.baml"));

            await row.ToggleFeature(); // the check box's click

            // (its DisplayThreatProtectionTabMessage goes to the main screen, which can't be built here)
            await IpcTestWait.For(() => asked.Count == 1);
            Assert.False(row.ThreatProtectionThreeState);
        }
        finally
        {
            settings.Save(s => s.ThreatProtectionIntroShowed = introShowed);
        }
    }
}

/// <summary>
/// An interface whose members answer their return type's default, or what <c>answer</c> gives by member name:
/// for outside hosts only (the browser, Windows' dialogs), never for a class the project holds.
/// </summary>
public class InterfaceFake : DispatchProxy
{
    private Func<string, object?[], object?> _answer = (_, _) => null;

    public static T Of<T>(Func<string, object?[], object?>? answer = null) where T : class
    {
        var fake = Create<T, InterfaceFake>();
        if (answer != null)
        {
            ((InterfaceFake)(object)fake)._answer = answer;
        }
        return fake;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        var result = _answer(method!.Name, args ?? Array.Empty<object?>());
        var type = method.ReturnType;
        if (result != null || type == typeof(void))
        {
            return result is not Task && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>)
                ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { result })
                : result;
        }
        if (type == typeof(Task)) return Task.CompletedTask;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var inner = type.GetGenericArguments()[0];
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(inner).Invoke(null, new[] { inner.IsValueType ? Activator.CreateInstance(inner) : null });
        }
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
