using Autofac;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Pipes.PubSub;
using ThreatProtection.Contracts.FileProtection;
using Melranex.Communication.Ipc.Routing.Server;
using Melranex.Communication.Ipc.Routing.Utils;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;
using LorbeRel.Tests.Application;

namespace LorbeRel.Tests.ThreatProtection;

/// <summary>The service as its start builds it: the container, and Service resolved, so its IPC server listens.</summary>
public sealed class ServiceContainerFixture : IDisposable
{
    public IContainer Container { get; } = ContainerProvider.BuildContainer();

    public ServiceContainerFixture() => Container.Resolve<ThreatProtectionService.Service>();

    public void Dispose() => Container.Dispose();
}

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ServiceIpcTests(ServiceContainerFixture service) : IClassFixture<ServiceContainerFixture>
{
    private static async Task<T> Client<T>() where T : class
    {
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));
        return ClientUtilities.ChainedIpcClient<T>(ContainerProvider.Channel);
    }

    [Fact]
    public async Task Service_from_container_answers_token_update_over_its_pipe()
    {
        var response = await (await Client<ISettingsIpc>()).UpdateToken("token");

        Assert.True(response.IsSuccess);
    }

    [Fact]
    public async Task Settings_sent_over_settings_ipc_are_what_the_features_read()
    {
        var response = await (await Client<ISettingsIpc>()).SetThreatProtectionSettings(
            new ThreatProtectionSettingsDto { ThreatProtectionFolderPath = "/tmp/tp", UrlMonitoringEndpoint = "http://127.0.0.1:1/", IsProd = true });

        var applied = service.Container.Resolve<IThreatProtectionSettings>().Get();
        Assert.True(response.IsSuccess);
        Assert.Equal(("/tmp/tp", "http://127.0.0.1:1/", true), (applied.ThreatProtectionFolderPath, applied.UrlMonitoringEndpoint, applied.IsProd));
    }

    [Fact]
    public async Task A_scanned_files_event_reaches_the_apps_activity_list()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tp-scan-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(folder, "eicar.com"), "x");
        await (await Client<ISettingsIpc>()).SetThreatProtectionSettings(new ThreatProtectionSettingsDto { ThreatProtectionFolderPath = folder });
        // Malware found earlier: what the list shows once it reloads.
        var found = new FileActivityDetails { Id = Guid.NewGuid(), FilePath = Path.Combine(folder, "found.exe"), Threat = ThreatType.Malware, ScanDate = DateTime.UtcNow };
        service.Container.Resolve<IFileActivityRepository>().Add(found);

        // The app as its start builds it (its IPC server hosts FileActivityEventsIpcServer); both sides' discovery looks
        // at this run's DraviRel pipes, the app's default pattern.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
        using var app = ClientContainer.Build();
        var appServer = app.Resolve<MelranexGrpcServerRouter>();
        var list = app.Resolve<ThreatProtectionFilesScreenEnabledViewModel>();
        var reloaded = new TaskCompletionSource();
        list.History.CollectionChanged += (_, _) => { if (list.History.Count > 0) reloaded.TrySetResult(); };

        IpcOptions.Instance.PipesPattern = "DraviRel*";
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{appServer.Channel}"));
        var discovery = service.Container.Resolve<IPipeDiscovery>();
        await discovery.InitialSetup();
        await IpcTestWait.For(() => discovery.GetCaller<IFileProtectionEventsIpc>().ChannelsImplementing.Contains(appServer.Channel));
        await app.Resolve<IPipeDiscovery>().InitialSetup();

        // A system scan command over the app's pipe hub: the scanner finds nothing, the file is recorded and its
        // event goes to the app, whose list reloads from the service.
        await app.Resolve<ICommandSource>().Command(new FileProtectionCommands.StartSystemScan { ScanPath = folder });

        await reloaded.Task.WaitAsync(TimeSpan.FromSeconds(20));
        service.Container.Resolve<IFileActivityRepository>().DeleteById(found.Id);
        Assert.Contains(list.History, item => item.Model.Id == found.Id);
    }
}
