using System.Diagnostics;
using System.Runtime.InteropServices;
using Autofac;
using BrareVan.Communication.InProcess;
using System.Reflection;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.Communication.InProcess.EventHandlers;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using Liberation.Configuration;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Services.Updates.Handlers.Notifications;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.ViewModels.Settings.General;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Configuration.Ioc.Services;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using LorbeRel.FeatureConfig.Configs;
using LorbeRel.Infrastructure.Parallel;
using LorbeRel.Launch;
using LorbeRel.Shared.Extensions.Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace LorbeRel.Tests.Application;

/// <summary>
/// Settings -> General's update info against the updater service in its own process, found as the
/// app finds it, with a feed on 127.0.0.1.
/// </summary>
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

    /// <summary>The app's update path as the start's modules register it; the app's version is 1.0.0.0.</summary>
    private static IContainer App(string feedUrl)
    {
        var root = Directory.CreateTempSubdirectory("lorberel-update-").FullName;
        var assemblies = new SandboxAssembliesCacheProvider();
        assemblies.Initialize(typeof(AppUpdateTests).Assembly, "/opt/lorberel/LorbeRel.exe");
        var featureConfig = new ServiceCollection().AddOptions().BuildServiceProvider()
            .GetRequiredService<IOptionsMonitor<LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig>>();

        var builder = new ContainerBuilder();
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        RegisterScannedHandlers(builder, typeof(CheckForUpdates), typeof(NoUpdatesFound), typeof(NoUpdateWasFound), typeof(UpdateWasFound), typeof(LorbeRel.Core.Messages.Updates.UpdateFound));
        builder.RegisterModule(new UpdaterModule());
        builder.RegisterModule(new PeriodicTasksModule());
        builder.Singletons().Add<SequentialTaskFactory>(asImplementedInterfaces: true, asSelf: true);
        builder.Singletons().Add<ShellUpdateService, IShellUpdateService>(null, true, false, false);
        builder.Singletons().Add<CommandFactory, ICommandFactory>(null, false, false, false);
        // The app's start: LorbeRel.exe --update-url <feed>.
        builder.Register(_ => new UpdateUrlResolver(new StartupArgsParser().Parse("--update-url", feedUrl).UpdateUrl)).As<IUpdateUrlResolver>().SingleInstance();
        builder.Singletons().Add<AppDeprecatedViewModel>();
        // Dialogs and navigation are windows; the browser is an outside program.
        builder.RegisterInstance(InterfaceFake.Of<IDialogService>());
        builder.RegisterInstance(InterfaceFake.Of<INavigator>());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Application.IBrowser>());
        builder.RegisterInstance(LoginLogoutTests.StoredSettings(root)).As<IAppSettingsManager>();
        builder.RegisterInstance(LoginLogoutTests.StoredRepository(root)).As<ISettingsRepository>();
        builder.RegisterInstance(assemblies).As<ISandboxAssembliesCacheProvider>();
        builder.RegisterInstance(new FeatureConfigFacade(featureConfig)).As<IFeatureConfigFacade>();
        builder.RegisterInstance(new LoginLogoutTests.TempPaths(root)).As<IDirectoryPathProvider>();
        builder.RegisterInstance(NullLoggerFactory.Instance).As<ILoggerFactory>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        return builder.Build();
    }

    /// <summary>
    /// The messaging module's handler scan over the app's assemblies (MessagingAssemblies.App), for
    /// the events of this path: the whole scan meets constructors naming WPF types here.
    /// </summary>
    private static void RegisterScannedHandlers(ContainerBuilder builder, params Type[] events)
    {
        bool Handles(Type type) => events.Any(e =>
        {
            try { return HandlerTypes.HandlesResolved(type, e); }
            catch (FileNotFoundException) { return false; }
        });
        var types = MessagingAssemblies.App.SelectMany(a =>
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>().ToArray(); }
        });
        builder.RegisterTypes(types.Where(t => !t.IsAbstract && Handles(t)).ToArray())
            .AsSelf().WithMetadata(HandlerTypes.ScannedMetadataKey, true).PreserveExistingDefaults();
    }

    [Fact]
    public async Task CheckForUpdatesInGeneralFindsTheFeedsNewerVersion()
    {
        using var updater = new UpdaterProcess("2.0.0");
        await using var app = App(updater.FeedUrl);
        var found = new TaskCompletionSource();
        app.Resolve<IEventFacade>().Subscribe<UpdateWasFound>((_, _) => Task.FromResult(found.TrySetResult()));

        app.Resolve<UpdateInfoViewModel>().CheckForUpdatesCommand.Execute(null);

        await found.Task.WaitAsync(Wait);
    }

    [Fact]
    public async Task AFeedWithTheSameVersionEndsInTheNoUpdateNotice()
    {
        using var updater = new UpdaterProcess("1.0.0.0");
        await using var app = App(updater.FeedUrl);
        var updateInfo = app.Resolve<UpdateInfoViewModel>();
        var notice = new TaskCompletionSource();
        updateInfo.PropertyChanged += (_, _) => { if (updateInfo.IsNoUpdateFound) notice.TrySetResult(); };

        updateInfo.CheckForUpdatesCommand.Execute(null);

        await notice.Task.WaitAsync(Wait);
    }
}
