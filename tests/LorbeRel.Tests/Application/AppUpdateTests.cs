using System.Diagnostics;
using System.Runtime.InteropServices;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using LorbeRel.Application.ViewModels.Settings.General;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Launch;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Application.ViewModels.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Models.Authentication.Contracts;

namespace LorbeRel.Tests.Application;

/// <summary>
/// Settings -> General's update info against the updater service in its own process, found as the
/// app finds it, with a feed on 127.0.0.1.
/// </summary>
[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class AppUpdateTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromMinutes(1);

    /// <summary>
    /// The service runs under its executable's name (UpdaterRun's host, whose admission stands in
    /// for Windows code signing); the app accepts the updater's pipe only from that process.
    /// </summary>
    internal sealed class UpdaterProcess : IDisposable
    {
        private readonly Process _process;

        public UpdaterProcess(string feedVersion)
        {
            var exe = Path.Combine(Directory.CreateTempSubdirectory("updater-exe").FullName, "UpdaterWindowsService");
            File.CreateSymbolicLink(exe, Environment.GetEnvironmentVariable("DOTNET_HOST_PATH")
                ?? Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "../../../dotnet")));
            _process = Process.Start(new ProcessStartInfo(exe,
                ["exec", typeof(AppUpdateTests).Assembly.Location, @"DraviRel\LanroRen\UpdTest" + Guid.NewGuid().ToString("N"), feedVersion])
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            })!;
            FeedUrl = _process.StandardOutput.ReadLine()!;
        }

        public string FeedUrl { get; }

        public void Dispose()
        {
            _process.StandardInput.Close();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// The app's container, started as LorbeRel.exe --update-url &lt;feed&gt; (AppModule reads the feed from
    /// the command line, which a test host can't be given).
    /// </summary>
    internal static IContainer App(string feedUrl, Caliburn.Micro.IWindowManager? windows = null, Action<ContainerBuilder>? register = null)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-update-").FullName);
        return ClientContainer.Build(b =>
        {
            b.Register(_ => new UpdateUrlResolver(new StartupArgsParser().Parse("--update-url", feedUrl).UpdateUrl))
                .As<IUpdateUrlResolver>().SingleInstance();
            if (windows != null)
            {
                b.RegisterInstance(windows);
            }
            register?.Invoke(b);
        });
    }

    [Fact]
    public async Task CheckForUpdatesInGeneralFindsTheFeedsNewerVersion()
    {
        using var updater = new UpdaterProcess("2.0.0");
        using var app = App(updater.FeedUrl);
        var found = new TaskCompletionSource();
        app.Resolve<IEventFacade>().Subscribe<UpdateWasFound>((_, _) => Task.FromResult(found.TrySetResult()));

        app.Resolve<UpdateInfoViewModel>().CheckForUpdatesCommand.Execute(null);

        await found.Task.WaitAsync(Wait);
    }

    [Fact]
    public async Task AFeedWithTheSameVersionEndsInTheNoUpdateNotice()
    {
        using var updater = new UpdaterProcess("1.0.0.0");
        using var app = App(updater.FeedUrl);
        var updateInfo = app.Resolve<UpdateInfoViewModel>();
        var notice = new TaskCompletionSource();
        updateInfo.PropertyChanged += (_, _) => { if (updateInfo.IsNoUpdateFound) notice.TrySetResult(); };

        updateInfo.CheckForUpdatesCommand.Execute(null);

        await notice.Task.WaitAsync(Wait);
    }

    /// <summary>
    /// The deprecated-app screen, the modal the deprecation check asks for (its remote flag is the
    /// CDN's, so the test asks as the check does), shows the update the updater service finds: its
    /// Update checks, and the found update keeps the deprecation update started (a check finding
    /// none stops it) as the screen leaves its checking state.
    /// </summary>
    [Fact]
    public async Task TheDeprecatedAppScreensUpdateFindsTheFeedsNewerVersion()
    {
        using var updater = new UpdaterProcess("2.0.0");
        var windows = new WindowsStandIn();
        using var app = App(updater.FeedUrl, windows);
        await app.Resolve<LorbeRel.Core.Interfaces.IEventFacade>().Publish(new ModalDialogShowRequested(LorbeRel.Core.Enums.DialogService.AppDeprecatedViewModel));
        var screen = Assert.IsType<AppDeprecatedViewModel>(await windows.Dialog.Task.WaitAsync(TimeSpan.FromSeconds(90)));
        var done = new TaskCompletionSource();
        screen.PropertyChanged += (_, _) => { if (!screen.IsCheckingForUpdate) done.TrySetResult(); };

        await screen.Update();

        await done.Task.WaitAsync(Wait);
        Assert.True(app.Resolve<IDeprecatedUpdateStateProvider>().IsUpdateInitiatedFromDeprecation());
    }

    /// <summary>
    /// The updater asks for a reboot with an exit code other than 3010 (what its session manager
    /// publishes): the update bar opens the reboot dialog.
    /// </summary>
    [Fact]
    public async Task TheUpdateBarAfterARebootRequestOpensTheRebootDialog()
    {
        var windows = new WindowsStandIn();
        using var app = App("http://127.0.0.1:1/", windows);
        await app.Resolve<IEventFacade>().PublishAsync(new SystemRebootRequiredByUpdater(true, 1641));

        app.Resolve<UpdateInfoViewModel>().UpdateClickedCommand.Execute(null);

        Assert.IsType<ConfirmationDialogViewModel>(await windows.Dialog.Task.WaitAsync(Wait));
    }

    /// <summary>Caliburn's window manager, whose windows are WPF's: takes the first dialog shown.</summary>
    private sealed class WindowsStandIn : Caliburn.Micro.IWindowManager
    {
        public TaskCompletionSource<object> Dialog { get; } = new();

        public Task<bool?> ShowDialogAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
        {
            Dialog.TrySetResult(rootModel);
            return Task.FromResult<bool?>(true);
        }

        public Task ShowWindowAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null) => Task.CompletedTask;

        public Task ShowPopupAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null) => Task.CompletedTask;
    }

    /// <summary>
    /// An account whose VPN subscription ran out, signed in from its stored session: the
    /// expired-membership observer (a user-change step) finds it expired and the renew-subscription
    /// modal opens.
    /// </summary>
    [Fact]
    public async Task AnExpiredAccountSignedInIsShownTheRenewSubscriptionNotice()
    {
        using var server = new LoginLogoutTests.AccountServer();
        var windows = new WindowsStandIn();
        // The app runs as LorbeRel.exe: the Meshnet step of the user change reaches the bell, whose icon fallback reads its WPF resources.
        using var appEntryAssembly = new AppEntryAssembly();
        using var app = LoginLogoutTests.StartApp(server, b => b.RegisterInstance(windows).As<Caliburn.Micro.IWindowManager>());
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { Token = "access-1", RenewToken = "renew-1", ExpiresAt = DateTime.UtcNow.AddHours(-1) });

        await app.Resolve<LorbeRel.Application.UIServices.Login.IUserLoginService>().AttemptUserLogin();

        // The observer is a user-change step after the ordered ones; MeshnetAutoConnectSynchronizer's may wait its
        // 30 s on the client service, which this test does not start.
        Assert.IsType<NotSubscribedUserViewModel>(await windows.Dialog.Task.WaitAsync(Wait));
    }
}
