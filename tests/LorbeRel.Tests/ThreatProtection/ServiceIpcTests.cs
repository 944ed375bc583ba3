using Autofac;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Discovery.PubSub;
using ThreatProtection.Contracts.FileProtection;
using Melranex.Communication.Ipc.Routing.Server;
using Melranex.Communication.Ipc.Routing.Utils;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Core.Interfaces.Settings;

namespace LorbeRel.Tests.ThreatProtection;

/// <summary>The service as its start builds it: the container, and Service resolved, so its IPC server listens.</summary>
public sealed class ServiceContainerFixture : IDisposable
{
    public IContainer Container { get; } = ContainerProvider.BuildContainer();

    public ServiceContainerFixture() => Container.Resolve<ThreatProtectionService.Service>();

    public void Dispose() => Container.Dispose();
}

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
    public async Task File_protection_event_reaches_the_app_through_discovery()
    {
        var received = new TaskCompletionSource<FileActivityEventDto>();
        var appChannel = ContainerProvider.Channel + "-app-" + Guid.NewGuid().ToString("N");
        IpcOptions.Instance.PipesPattern = ContainerProvider.Channel + "*";
        using var app = new MelranexGrpcServerRouter(appChannel, "app", Array.Empty<IGrpcServiceBuilder>())
            .RegisterService<IFileProtectionEventsIpc>(new AppEvents(received));
        await IpcTestWait.For(() => ChannelUtilities.Exists(appChannel));

        var discovery = service.Container.Resolve<IPipeDiscovery>();
        await discovery.InitialSetup();
        await IpcTestWait.For(() => discovery.GetCaller<IFileProtectionEventsIpc>().ChannelExists);
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tp-scan-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(folder, "eicar.com"), "x");
        await (await Client<ISettingsIpc>()).SetThreatProtectionSettings(new ThreatProtectionSettingsDto { ThreatProtectionFolderPath = folder });

        // The app's system scan command through the service's pipe hub: the scanner finds nothing, the file is recorded
        // and its event goes to the app.
        await (await Client<IPipeHubReceiver>()).ReceiveCommand(typeof(FileProtectionCommands.StartSystemScan).FullName!,
            Newtonsoft.Json.JsonConvert.SerializeObject(new FileProtectionCommands.StartSystemScan { ScanPath = folder }));

        var scanned = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal((FileActivityTypeDto.ScanCompleted, Path.Combine(folder, "eicar.com")), (scanned.FileActivityType, scanned.Name));
    }

    /// <summary>The app's side of the event pipe.</summary>
    private sealed class AppEvents(TaskCompletionSource<FileActivityEventDto> received) : IFileProtectionEventsIpc
    {
        public Task Send(FileActivityEventDto activityEvent)
        {
            received.TrySetResult(activityEvent);
            return Task.CompletedTask;
        }
    }
}
