#nullable enable
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Liberation.Configuration;
using BrareVan.Utils.Drivers.TapDriver;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// Creates the TAP adapter when none exists and optionally disables duplicate address detection on
/// it.
/// </summary>
public class TapAdapterInstaller : ITapAdapterInstaller
{
    private readonly ITapDriverInterfaceManager _interfaceManager;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly IAdapterDuplicateAddressDetectionDisabler _duplicateAddressDetectionDisabler;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger<TapAdapterInstaller> _logger;

    private const string TapctlFile = @"Drivers/tapctl.exe";

    public TapAdapterInstaller(ITapDriverInterfaceManager interfaceManager,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        IAdapterDuplicateAddressDetectionDisabler duplicateAddressDetectionDisabler,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILogger<TapAdapterInstaller> logger)
    {
        _interfaceManager = interfaceManager;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _duplicateAddressDetectionDisabler = duplicateAddressDetectionDisabler;
        _connectionFeatureConfig = connectionFeatureConfig;
        _logger = logger;
    }

    private bool ShouldDisableDuplicateAddressDetection => _connectionFeatureConfig.CurrentValue.IsDuplicateAddressDetectionDisabled;

    public void InstallTapAdapter()
    {
        var tapInterfaces = EnsureAdapterInstalled();

        if (ShouldDisableDuplicateAddressDetection)
        {
            DisableDuplicateAddressDetection(tapInterfaces);
        }
    }

    private Dictionary<string, string> EnsureAdapterInstalled()
    {
        var tapInterfaces = GetTapInterfaces();
        // Any existing TAP interface counts as installed, whatever its name.
        if (tapInterfaces.Count != 0)
        {
            _logger.LogDebug("Tap adapter already installed");
            return tapInterfaces;
        }

        var installResult = _interfaceManager.CreateTapInterface(GetTapctlPath());
        if (installResult.Success)
        {
            _logger.LogDebug("Tap adapter created");
            // Re-queries after creation so the caller gets the interface keys that tapctl
            // assigned.
            return GetTapInterfaces();
        }

        _logger.LogError(
            "Failed creating tap adapter, exit code: {ExitCode}, error: {ErrorOutput}",
            installResult.ExitCode,
            installResult.ErrorOutput);
        // On failure, an empty map means nothing is passed to the duplicate address detection
        // disabler.
        return new Dictionary<string, string>();
    }

    private void DisableDuplicateAddressDetection(Dictionary<string, string> tapInterfaces)
    {
        // Unlike the DCO installer, every listed TAP interface is changed, not only those with a
        // specific name.
        foreach (var interfaceName in tapInterfaces.Keys)
        {
            _duplicateAddressDetectionDisabler.Disable(interfaceName);
        }
    }

    private Dictionary<string, string> GetTapInterfaces()
    {
        return _interfaceManager.GetTapInterfacesList(GetTapctlPath());
    }

    private string GetTapctlPath()
    {
        return Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), TapctlFile);
    }
}
