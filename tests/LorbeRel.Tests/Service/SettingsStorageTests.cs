using System.Reflection;
using Liberation.Configuration;
using Liberation.PacketDivert;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.FeatureConfig;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Settings;
using LorbeRel.Service.Settings.Storage;
using LorbeRel.Service.SettingsService;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.SplitTunneling;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Service;

[Collection(ServiceStartCollection.Name)]
public class SettingsStorageTests
{
    /// <summary>Windows-side dependencies (driver, registry, leak guard): every call answers a default (empty for arrays).</summary>
    public class Inert<T> : DispatchProxy
    {
        public static T Create() => DispatchProxy.Create<T, Inert<T>>();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            var type = targetMethod!.ReturnType;
            if (type == typeof(Task)) return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var result = type.GetGenericArguments()[0];
                return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(result)
                    .Invoke(null, new[] { result.IsValueType ? Activator.CreateInstance(result) : null });
            }
            if (type.IsArray) return Array.CreateInstance(type.GetElementType()!, 0);
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }

    private sealed class TempPaths(string root) : IDirectoryPathProvider
    {
        public string GetProgramDataPath() => root;
        public string GetServiceVersionPath() => root;
    }

    /// <summary>Job 2: kill switch and split tunnelling set over IPC are stored and read back after a restart.</summary>
    [Fact]
    public async Task SettingsSetByTheClientAreReadBackByAFreshStorage()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-settings-").FullName;
        try
        {
            var paths = new TempPaths(root);
            var settings = new SettingsManager(new ServiceSettingsStorage(paths, null!));
            var crashReporting = Inert<ICrashReporting>.Create();
            var packetDivert = Inert<IPacketDivertManager>.Create();
            ISettingsGrpc settingsGrpc = new WinServiceSettingsGrpc(
                new KillSwitchSettingsManager(settings, NullLogger<KillSwitchSettingsManager>.Instance),
                new InternetKillSwitchSettingsManager(settings, Inert<IInternetKillSwitchManager>.Create(),
                    Inert<IWhitelistedAppsProvider>.Create(), Array.Empty<IVpnConfig>()),
                new LocalNetworkBlockSettingsManager(
                    new LocalNetworkBlocker(packetDivert, crashReporting, NullLogger<LocalNetworkBlocker>.Instance),
                    settings, NullLogger<LocalNetworkBlockSettingsManager>.Instance),
                settings,
                new FeatureConfigChannelUpdater([]),
                Inert<ILeakGuard>.Create(),
                Inert<IRegistryFacade>.Create());
            ISplitTunnelingGrpc splitTunnelingGrpc = new SplitTunnelingGrpc(new SplitTunnelingService(
                settings,
                new SplitTunnelingSettingsProvider(new SandboxAssembliesCacheProvider(), Inert<IFileIO>.Create(),
                    NullLogger<SplitTunnelingSettingsProvider>.Instance),
                packetDivert, crashReporting, NullLogger<SplitTunnelingService>.Instance));

            await settingsGrpc.SetInternetKillSwitch(new InternetKillSwitchSettingsProxy
            {
                Enabled = true,
                WhitelistApps = [@"C:\Apps\client.exe"]
            });
            await settingsGrpc.SetLocalNetworkBlock(true);
            await splitTunnelingGrpc.SetSplitTunnelingSettings(new SplitTunnelingSettingsProxy
            {
                SplitTunnelingEnabled = true,
                ServiceSplitTunnelingMode = ServiceSplitTunnelingMode.VpnDisabledForApps,
                Apps = [new SplitTunnelingApplicationProxy(@"C:\Apps\browser.exe", "browser", "Browser", string.Empty, string.Empty, AppType.Native)]
            });

            var restarted = new SettingsManager(new ServiceSettingsStorage(paths, null!));

            var killSwitch = restarted.GetInternetKillSwitchSettings();
            Assert.True(killSwitch.IsEnabled);
            Assert.Equal(@"C:\Apps\client.exe", Assert.Single(killSwitch.WhitelistedApps).Path);
            Assert.True(restarted.GetLocalNetworkBlockSettings());
            var splitTunneling = restarted.GetSplitTunnelingSettings();
            Assert.True(splitTunneling.IsEnabled);
            Assert.Equal(ServiceSplitTunnelingMode.VpnDisabledForApps, splitTunneling.Mode);
            var app = Assert.Single(splitTunneling.Apps);
            Assert.Equal(("browser", @"C:\Apps\browser.exe"), (app.Name, app.Path));
        }
        finally
        {
            Directory.Delete(root, true);
        }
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
