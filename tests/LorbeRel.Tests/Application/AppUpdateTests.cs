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

namespace LorbeRel.Tests.Application;

/// <summary>
/// Settings -> General's update info against the updater service in its own process, found as the
/// app finds it, with a feed on 127.0.0.1.
/// </summary>
[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class AppUpdateTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

    /// <summary>
    /// The service runs under its executable's name (UpdaterRun's host, whose admission stands in
    /// for Windows code signing); the app accepts the updater's pipe only from that process.
    /// </summary>
    private sealed class UpdaterProcess : IDisposable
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
    private static IContainer App(string feedUrl)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-update-").FullName);
        return ClientContainer.Build(b => b.Register(_ => new UpdateUrlResolver(new StartupArgsParser().Parse("--update-url", feedUrl).UpdateUrl))
            .As<IUpdateUrlResolver>().SingleInstance());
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
}
