using Liberation.Configuration;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Service.Logging;
using LorbeRel.Service.Settings;
using LorbeRel.Service.Settings.Storage;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.SplitTunneling;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Routing.Utils;

namespace LorbeRel.Tests.Service;

[Collection(ServiceStartCollection.Name)]
public class SettingsStorageTests
{
    private sealed class TempPaths(string root) : IDirectoryPathProvider
    {
        public string GetProgramDataPath() => root;
        public string GetServiceVersionPath() => root;
    }

    /// <summary>
    /// Job 2: kill switch, LAN and split tunnelling settings set over the started service's pipe are
    /// kept in its settings file and read back by the service after it restarts.
    /// </summary>
    [Fact]
    public async Task SettingsSetOverThePipeAreReadBackAfterTheServiceRestarts()
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        // The service's settings file (beside it); the other service tests find it as it was.
        var file = Path.Combine(AppContext.BaseDirectory, "lorberel-service.config");
        var previous = File.Exists(file) ? File.ReadAllBytes(file) : null;
        try
        {
            await SetOverThePipeAndRestart();
        }
        finally
        {
            if (previous != null)
            {
                File.WriteAllBytes(file, previous);
            }
            else
            {
                File.Delete(file);
            }
        }
    }

    private static async Task SetOverThePipeAndRestart()
    {
        using (var first = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false)))
        {
            var service = first.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
            await service.Start();
            try
            {
                await IpcTestWait.For(() => ChannelUtilities.Exists(service.Channel));
                var settings = ClientUtilities.ChainedIpcClient<ISettingsGrpc>(service.Channel);
                await settings.SetKillSwitch(new KillSwitchSettingsProxy
                {
                    Enabled = true,
                    Applications = [new KillSwitchApplicationProxy("browser", @"C:\Apps\browser.exe", AppType.Native, string.Empty)]
                });
                await settings.SetInternetKillSwitch(new InternetKillSwitchSettingsProxy { Enabled = true, WhitelistApps = [@"C:\Apps\client.exe"] });
                await settings.SetLocalNetworkBlock(true);
                await ClientUtilities.ChainedIpcClient<ISplitTunnelingGrpc>(service.Channel).SetSplitTunnelingSettings(new SplitTunnelingSettingsProxy
                {
                    SplitTunnelingEnabled = true,
                    ServiceSplitTunnelingMode = ServiceSplitTunnelingMode.VpnDisabledForApps,
                    Apps = [new SplitTunnelingApplicationProxy(@"C:\Apps\browser.exe", "browser", "Browser", string.Empty, string.Empty, AppType.Native)]
                });
            }
            finally
            {
                service.Stop();
            }
        }

        using var restarted = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var stored = restarted.ResolveWithoutLifeTimeScope<ISettingsManager>();
        var killSwitch = stored.GetKillSwitchSettings();
        Assert.True(killSwitch.IsEnabled);
        Assert.Equal(@"C:\Apps\browser.exe", Assert.Single(killSwitch.Apps).Path);
        var internetKillSwitch = stored.GetInternetKillSwitchSettings();
        Assert.True(internetKillSwitch.IsEnabled);
        Assert.Equal(@"C:\Apps\client.exe", Assert.Single(internetKillSwitch.WhitelistedApps).Path);
        Assert.True(stored.GetLocalNetworkBlockSettings());
        var splitTunneling = stored.GetSplitTunnelingSettings();
        Assert.True(splitTunneling.IsEnabled);
        Assert.Equal(ServiceSplitTunnelingMode.VpnDisabledForApps, splitTunneling.Mode);
        var app = Assert.Single(splitTunneling.Apps);
        Assert.Equal(("browser", @"C:\Apps\browser.exe"), (app.Name, app.Path));
    }

    /// <summary>A damaged settings file: loading (the service's start) and saving end in the service's own exception.</summary>
    [Fact]
    public void ADamagedSettingsFileEndsInTheServicesOwnException()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-settings-").FullName;
        try
        {
            var storage = new ServiceSettingsStorage(new TempPaths(root), null!);
            storage.Save(storage.Load());
            var file = Path.Combine(root, "lorberel-service.config");
            File.WriteAllText(file, File.ReadAllText(file).Replace("<serviceSettings", "<serviceSettings damaged=\"1\""));

            var loading = Assert.Throws<LorbeRelServiceException>(() => new SettingsManager(storage));
            Assert.Equal("ErrorLoadingSettings", loading.Message);
            Assert.IsAssignableFrom<System.Configuration.ConfigurationException>(loading.InnerException);
            Assert.Equal("ErrorLoadingSettings", Assert.Throws<LorbeRelServiceException>(() => storage.Save(new())).Message);
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
