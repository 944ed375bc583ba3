/*
 * Picks the DCO driver INF path under the entry assembly's Drivers folder based on the running
 * Windows version. It returns an empty string for an unsupported version, which the installer
 * treats as a signal to skip installation.
 */
#nullable enable
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Liberation.Configuration;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public class DcoDriverPathProvider : IDcoDriverPathProvider
{
    private const int Windows11MinBuildVersion = 22000;
    private const string InfFileName = "ovpn-dco.inf";
    private const string Win11FolderName = "Win11";
    private const string Win10FolderName = "Win10";

    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly ILogger<DcoDriverPathProvider> _logger;

    public DcoDriverPathProvider(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        ILogger<DcoDriverPathProvider> logger)
    {
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _logger = logger;
    }

    /// <summary>
    /// A build of 22000 or higher selects the Win11 folder. A build at or above
    /// DcoMinSupportedWindowsBuild but below 22000 selects the Win10 folder. Below that, a version
    /// with a major number above 10 or a nonzero minor number still gets the Win11 folder, for
    /// example 10.1 or 11.0. A 10.0 version with a lower build is logged as an error and gets an
    /// empty string.
    /// </summary>
    public string GetDcoDriverPath()
    {
        var currentBuildNumber = Environment.OSVersion.Version.Build;
        var entryAssemblyDirectory = _sandboxAssembliesCacheProvider.EntryAssemblyDirectory();
        if (currentBuildNumber >= Windows11MinBuildVersion)
        {
            return Path.Combine(entryAssemblyDirectory, "Drivers", Win11FolderName, InfFileName);
        }

        if (currentBuildNumber >= Core.Common.Consts.DcoMinSupportedWindowsBuild)
        {
            return Path.Combine(entryAssemblyDirectory, "Drivers", Win10FolderName, InfFileName);
        }

        if (Environment.OSVersion.Version.Major > 10 || Environment.OSVersion.Version.Minor > 0)
        {
            return Path.Combine(entryAssemblyDirectory, "Drivers", Win11FolderName, InfFileName);
        }

        _logger.LogError($"Unsupported win version {Environment.OSVersion.Version}, can't install ovpn drivers!");
        return string.Empty;
    }
}
