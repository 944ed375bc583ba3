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
using LorbeRel.Application.ViewModels.ThreatProtection.Files;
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

    /// <summary>
    /// A system scan (the service's pipe command, sent over the app's pipe hub) finds the standard anti-malware test
    /// file: the service moves it into its quarantine and reports it (MalwareDetected) to the app, whose activity list
    /// reloads and shows it as malware; the restore command moves it back into the folder it names. The machine's
    /// quarantine folder is left as it was.
    /// </summary>
    [Fact]
    public async Task A_scanned_test_file_is_quarantined_shown_in_the_apps_activity_list_and_restored()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tp-scan-" + Guid.NewGuid().ToString("N"))).FullName;
        var quarantine = ThreatProtectionService.Infrastructure.PrineVanPaths.QuarantinePath;
        var hadQuarantine = Directory.Exists(quarantine);
        FileHistoryItemModel? found = null;
        try
        {
            var eicar = Path.Combine(folder, "eicar.com");
            // The EICAR test file, made from its Base64 form.
            var testFile = Convert.FromBase64String("WDVPIVAlQEFQWzRcUFpYNTQoUF4pN0NDKTd9JEVJQ0FSLVNUQU5EQVJELUFOVElWSVJVUy1URVNULUZJTEUhJEgrSCo=");
            File.WriteAllBytes(eicar, testFile);
            await (await Client<ISettingsIpc>()).SetThreatProtectionSettings(new ThreatProtectionSettingsDto { ThreatProtectionFolderPath = Directory.CreateTempSubdirectory("tp-").FullName });

            // The app as its start builds it (its IPC server hosts FileActivityEventsIpcServer); both sides' discovery looks
            // at this run's DraviRel pipes, the app's default pattern.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
            using var app = ClientContainer.Build();
            var appServer = app.Resolve<MelranexGrpcServerRouter>();
            var list = app.Resolve<ThreatProtectionFilesScreenEnabledViewModel>();
            var shown = new TaskCompletionSource<FileHistoryItemModel>();
            list.History.CollectionChanged += (_, _) =>
            {
                if (list.History.FirstOrDefault(item => item.Model.FilePath == eicar) is { } row)
                {
                    shown.TrySetResult(row);
                }
            };

            IpcOptions.Instance.PipesPattern = "DraviRel*";
            await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{appServer.Channel}"));
            var discovery = service.Container.Resolve<IPipeDiscovery>();
            await discovery.InitialSetup();
            await IpcTestWait.For(() => discovery.GetCaller<IFileProtectionEventsIpc>().ChannelsImplementing.Contains(appServer.Channel));
            await app.Resolve<IPipeDiscovery>().InitialSetup();

            await app.Resolve<ICommandSource>().Command(new FileProtectionCommands.StartSystemScan { ScanPath = folder });

            found = await shown.Task.WaitAsync(TimeSpan.FromMinutes(1));
            Assert.Equal(LorbeRel.Application.Core.ViewModels.ThreatProtection.Files.FileHistoryItemStatusTypes.Malware, found.Status);
            Assert.False(File.Exists(eicar));

            await app.Resolve<ICommandSource>().Command(new FileProtectionCommands.UnquarantineFile { Id = found.Id, RestoreFolderPath = folder });

            Assert.Equal(testFile, File.ReadAllBytes(eicar));
        }
        finally
        {
            if (found != null && Directory.Exists(quarantine))
            {
                File.Delete(Path.Combine(quarantine, found.Id.ToString("N")));
            }
            if (!hadQuarantine && Directory.Exists(quarantine) && !Directory.EnumerateFileSystemEntries(quarantine).Any())
            {
                Directory.Delete(quarantine);
            }
            Directory.Delete(folder, true);
        }
    }
}
