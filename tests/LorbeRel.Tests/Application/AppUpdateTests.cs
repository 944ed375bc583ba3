using System.Reflection;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using Liberation.Configuration;
using LorbeRel.Application.Services.Updates.Handlers.Notifications;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.FeatureConfig.Configs;
using LorbeRel.Infrastructure.Windows.Updater.Connection;
using LorbeRel.Tests.Service;
using LorbeRel.Tests.Updater;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using UpdaterWindowsService.Internals;

namespace LorbeRel.Tests.Application;

public class AppUpdateTests
{
    /// <summary>Finds the updater's pipe (on Windows by the service's process name): here the test updater's channel.</summary>
    private sealed class UpdaterPipe(UpdaterRun run) : IUpdateServiceConnectionFactory
    {
        private readonly UpdateServiceConnectionFactory _real = new(NullLogger<UpdateServiceConnectionFactory>.Instance);
        public IUpdateServiceIpcClient CreateClient() => run.Client;
        public Task<RpcSession> CreateSession(IUpdateServiceIpcClient client) => _real.CreateSession(client);
        public IProductIpcServer CreateServer(RpcSession session) => _real.CreateServer(session);
    }

    /// <summary>The update feed address, given to the app on its command line.</summary>
    private sealed class FeedAt(string url) : IUpdateUrlResolver
    {
        public string Resolve() => url;
    }

    /// <summary>The ten-minute heartbeat timer: never ticks within a test.</summary>
    public class NoTicks : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) => SettingsStorageTests.Inert<IPeriodicTask>.Create();
    }

    /// <summary>
    /// Job 3: the shell's "check for updates" goes through the update checker and handler to the
    /// updater service over its pipe; the service's "no update" answer comes back to the shell.
    /// </summary>
    [Fact]
    public async Task ManualUpdateCheckReachesTheUpdaterAndItsAnswerComesBackToTheShell()
    {
        using var run = new UpdaterRun(FileCertificateVerificator.Create(), []);
        var root = Directory.CreateTempSubdirectory("lorberel-update-").FullName;
        // The running build is newer than the feed's 2.0.0.
        var assemblies = new SandboxAssembliesCacheProvider();
        assemblies.Initialize(typeof(object).Assembly, "/opt/lorberel/LorbeRel.exe");
        var featureConfig = new ServiceCollection().AddOptions().BuildServiceProvider()
            .GetRequiredService<IOptionsMonitor<LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig>>();

        var builder = new ContainerBuilder();
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        builder.RegisterModule(new UpdaterModule());
        builder.RegisterType<ShellUpdateService>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterInstance(new UpdaterPipe(run)).As<IUpdateServiceConnectionFactory>();
        builder.RegisterInstance(new FeedAt(run.FeedUrl)).As<IUpdateUrlResolver>();
        builder.RegisterInstance(DispatchProxy.Create<IPeriodicTaskFactory, NoTicks>());
        builder.RegisterInstance(LoginLogoutTests.StoredSettings(root)).As<IAppSettingsManager>();
        builder.RegisterInstance(LoginLogoutTests.StoredRepository(root)).As<ISettingsRepository>();
        builder.RegisterInstance(assemblies).As<ISandboxAssembliesCacheProvider>();
        builder.RegisterInstance(new FeatureConfigFacade(featureConfig)).As<IFeatureConfigFacade>();
        builder.RegisterInstance(new LoginLogoutTests.TempPaths(root)).As<IDirectoryPathProvider>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var app = builder.Build();

        var shell = app.Resolve<IShellUpdateService>();
        var noUpdate = new TaskCompletionSource();
        shell.NoUpdateFound += (_, _) => noUpdate.TrySetResult();

        await shell.ForceUpdateCheck();

        await noUpdate.Task.WaitAsync(TimeSpan.FromSeconds(15));
    }
}
