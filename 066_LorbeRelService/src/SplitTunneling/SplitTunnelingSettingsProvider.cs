/*
 * Builds the settings object for the split tunneling engine from the main adapter's addresses, the
 * user's split tunneling choices and the VPN's assigned addresses. Included apps are the user's
 * chosen apps whose files exist. In VpnEnabledForApps mode, the DNS client service's binary, read
 * from the Service Control Manager, and the current client app are appended. Whitelisted apps are
 * the threat protection app and the sandbox executable, filtered by file existence.
 */
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.SplitTunneling;
using LibVPN = Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;
using Liberation.Configuration;
using Liberation.PacketDivert.Models;
using BrareVan.LorbeRel.ThreatProtection.Runner;
using LorbeRel.WinDivert.Utils;
using LorbeRel.Core.Models.NetworkAdapter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using LorbeRel.Service.SplitTunneling.AdvAPI32;

namespace LorbeRel.Service.SplitTunneling;

public class SplitTunnelingSettingsProvider : ISplitTunnelingSettingsProvider
{
    /// <summary>
    /// Set from outside this class and read only when VpnEnabledForApps mode adds required apps;
    /// null or empty adds nothing.
    /// </summary>
    public string? CurrentRunningClientApp { get; set; }

    private readonly ILogger _log;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private readonly IFileIO _fileIO;

    private const string DNSCacheServiceName = "DNSCache";
    private const string DNSClientName = "DnsClient";

    public SplitTunnelingSettingsProvider(
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IFileIO fileIO,
        ILogger<SplitTunnelingSettingsProvider> log)
    {
        _assembliesCacheProvider = assembliesCacheProvider;
        _fileIO = fileIO;
        _log = log;
    }

    public SplitTunnelingSettings CreateSplitTunnelingLiberationSettings(
        NetworkAdapterInformation lastMainAdapterInfo,
        Contracts.Models.Settings.SplitTunnelingSettings serviceSettings,
        LibVPN.AssignedIpInformation assignedIpInformation)
    {
        var newVpnIpAddressConfiguration =
        new IpAddressConfiguration(
            assignedIpInformation.Ipv4Address,
            assignedIpInformation.Ipv6Address);

        var serviceSplitTunnelingMode = SplitTunnelingMapper.Map(serviceSettings.Mode);

        var includedApps = GetIncludedApps(serviceSettings);

        var lastMainNetworkAdapterIPConfiguration =
            new IpAddressConfiguration(
                lastMainAdapterInfo.Ipv4Address,
                lastMainAdapterInfo.Ipv6Address);

        // The previous VPN configuration is set to the newly assigned one, so both refer to the
        // same addresses.
        var previousVpnIpAddressConfiguration = newVpnIpAddressConfiguration;

        // This sequence is lazy, so the file-existence filter runs when the settings consumer
        // enumerates it, not here.
        var whitelistedApps = GetWhitelistedApps();

        const short vpnBootstrapperPort = 32000;

        return new SplitTunnelingSettings(
            serviceSplitTunnelingMode,
            includedApps,
            lastMainNetworkAdapterIPConfiguration,
            previousVpnIpAddressConfiguration,
            whitelistedApps,
            null,
            vpnBootstrapperPort);
    }

    private IEnumerable<AppInfo> GetIncludedApps(Contracts.Models.Settings.SplitTunnelingSettings serviceSettings)
    {
        // ToList runs the existence check now and gives a mutable list that the required-app step
        // appends to.
        var userSelectedApps = serviceSettings.Apps.Select(s => new AppInfo(s.Path, s.Name, s.StartupArgs, SplitTunnelingMapper.Map(s.AppType)))
            .Where(x => _fileIO.Exists(x.Path)).ToList();
        SplitAdditionalRequiredApps(serviceSettings, userSelectedApps);
        return userSelectedApps;
    }

    private void SplitAdditionalRequiredApps(Contracts.Models.Settings.SplitTunnelingSettings serviceSettings, List<AppInfo> userSelectedApps)
    {
        // Only VpnEnabledForApps mode needs extra apps added; every other mode returns the user's
        // list unchanged.
        if (serviceSettings.Mode != ServiceSplitTunnelingMode.VpnEnabledForApps)
        {
            return;
        }

        var scMan = AdvAPI32Dll.OpenSCManager(null, null, 0x00020014u);
        if (scMan == IntPtr.Zero)
        {
            _log.LogError("Failed to open Service Control Manager");
            return;
        }

        var sc  = AdvAPI32Dll.OpenService(scMan, DNSCacheServiceName, AdvAPI32Dll.SERVICE_QUERY_CONFIG);
        if (sc == IntPtr.Zero)
        {
            _log.LogError("Failed to open DNSCache service");
            AdvAPI32Dll.CloseServiceHandle(scMan);
            return;
        }

        // The first call passes a null buffer and zero size only to learn bytesNeeded; its failure
        // is expected and ignored.
        AdvAPI32Dll.QueryServiceConfig(sc, IntPtr.Zero, 0, out var bytesNeeded);
        var bufferSize = bytesNeeded;
        var pQscBuffer = Marshal.AllocHGlobal((int)(bufferSize));
        // Retries with a larger buffer only while the call fails and reports needing more room
        // than was allocated; any other failure ends the loop.
        while (!AdvAPI32Dll.QueryServiceConfig(sc, pQscBuffer, bufferSize, out bytesNeeded) && bytesNeeded > bufferSize)
        {
            Marshal.FreeHGlobal(pQscBuffer);
            bufferSize = bytesNeeded;
            pQscBuffer = Marshal.AllocHGlobal((int)(bufferSize));
        }

        var queryServiceConfig = new QueryServiceConfig();
        Marshal.PtrToStructure(pQscBuffer, queryServiceConfig);
        // The buffer is freed right after copying, because PtrToStructure has already copied the
        // referenced strings into managed strings.
        Marshal.FreeHGlobal(pQscBuffer);

        AdvAPI32Dll.CloseServiceHandle(sc);

        ParseArgsAndPaths(userSelectedApps, queryServiceConfig);

        AdvAPI32Dll.CloseServiceHandle(scMan);
    }

    private void ParseArgsAndPaths(List<AppInfo> userSelectedApps, QueryServiceConfig queryServiceConfig)
    {
        string startupArgs;
        string path;
        // We have a quoted string here. Search for our closing quote(if no closing quote found use rest of string)
        if (queryServiceConfig.lpBinaryPathName.IndexOf('"') == 0)
        {
            // For example, the text "C:\A\svc.exe" -k Net gives path C:\A\svc.exe and arguments -k
            // Net.
            int parenIndex = queryServiceConfig.lpBinaryPathName.IndexOf('"', 1);
            if (parenIndex >= 0)
            {
                path = queryServiceConfig.lpBinaryPathName.Substring(1, parenIndex - 1);
                startupArgs = queryServiceConfig.lpBinaryPathName.Substring(parenIndex + 1).Trim();
            }
            else
            {
                path = queryServiceConfig.lpBinaryPathName.Substring(1);
                startupArgs = string.Empty;
            }
        }
        else
        {
            // Without a leading quote, the text is split at its first space, so C:\A\svc.exe -k
            // Net gives path C:\A\svc.exe and arguments -k Net; with no space, the whole text is
            // the path.
            int parenIndex = queryServiceConfig.lpBinaryPathName.IndexOf(' ');
            if (parenIndex >= 0)
            {
                path = queryServiceConfig.lpBinaryPathName.Substring(0, parenIndex);
                startupArgs = queryServiceConfig.lpBinaryPathName.Substring(parenIndex + 1).Trim();
            }
            else
            {
                path = queryServiceConfig.lpBinaryPathName;
                startupArgs = string.Empty;
            }
        }
        SetAppInfo(userSelectedApps, startupArgs, path);
    }

    private void SetAppInfo(List<AppInfo> userSelectedApps, string startupArgs, string path)
    {
        // An empty path skips the DNS client entry but still lets the client app be added below.
        if (!string.IsNullOrEmpty(path))
        {
            userSelectedApps.Add(new AppInfo(path, DNSClientName, startupArgs, AppType.BackgroundService));
        }
        else
        {
            _log.LogDebug("AppInfo path is empty");
        }

        if (!string.IsNullOrEmpty(CurrentRunningClientApp))
        {
            userSelectedApps.Add(CreateAppInfoFromFilePath(CurrentRunningClientApp));
        }
    }

    private IEnumerable<AppInfo> GetWhitelistedApps()
    {
        return new List<AppInfo>
            {
                CreateAppInfoFromFilePath(ThreatProtectionConfig.GetThreatProtectionAppPath()),
                CreateAppInfoFromFilePath(_assembliesCacheProvider.ExecutablePath)
            }
            .Where(x => _fileIO.Exists(x.Path));
    }

    private AppInfo CreateAppInfoFromFilePath(string filePath)
    {
        // The display name is just the file name, with no startup arguments, and every such entry
        // gets the DenyVerifySignature app type.
        return new AppInfo(filePath, Path.GetFileName(filePath), string.Empty, AppType.DenyVerifySignature);
    }
}
