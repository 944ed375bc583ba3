/*
 * Installs the DCO driver from its INF file and makes sure a DCO network adapter with the expected
 * name exists, as an ordered before-startup step. The driver path comes from the path provider,
 * and an empty path skips all further work. The interface manager lists, creates and deletes
 * adapters through the bundled tapctl executable. When creation fails but leaves a misnamed
 * interface behind, netsh is used to rename it. If the feature config asks for it, duplicate
 * address detection is then turned off on each interface that carries the expected adapter name.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using Liberation.OS.Processing;
using BrareVan.LorbeRel.Startup.Ordering;
using Melranex.Utils.Drivers;
using Melranex.Utils.Drivers.DcoDriver;
using Melranex.Utils.Drivers.TapDriver;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Contracts.Models.Settings;
using Liberation.Configuration;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public class DcoAdapterInstaller : IBeforeStartup, IOrderedStep
{
    private const string TapCtlFile = @"Drivers/tapctl.exe";
    private const int RenameNetshTimeoutSeconds = 15;

    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;

    private readonly IDcoDriverPathProvider _pathProvider;
    private readonly IDcoDriverInterfaceManager _dcoDriverInterfaceManager;
    private readonly IDriverInstaller _driverInstaller;
    private readonly IAdapterDuplicateAddressDetectionDisabler _duplicateAddressDetectionDisabler;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger<DcoAdapterInstaller> _logger;

    public DcoAdapterInstaller(
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        IDcoDriverPathProvider pathProvider,
        IDcoDriverInterfaceManager dcoDriverInterfaceManager,
        IDriverInstaller driverInstaller,
        IAdapterDuplicateAddressDetectionDisabler duplicateAddressDetectionDisabler,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILogger<DcoAdapterInstaller> logger)
    {
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _pathProvider = pathProvider;
        _dcoDriverInterfaceManager = dcoDriverInterfaceManager;
        _driverInstaller = driverInstaller;
        _duplicateAddressDetectionDisabler = duplicateAddressDetectionDisabler;
        _connectionFeatureConfig = connectionFeatureConfig;
        _logger = logger;
    }

    /// <summary>
    /// Sets this step's position among the ordered startup steps, taken from the shared weight
    /// table.
    /// </summary>
    public int Weight => SequentialAppEventWeight.DcoAdapterInstaller;

    private bool ShouldDisableDuplicateAddressDetection => _connectionFeatureConfig.CurrentValue.IsDuplicateAddressDetectionDisabled;

    public Task OnBeforeStartup()
    {
        EnsureAdapterDriversInstalled();
        return Task.CompletedTask;
    }

    /// <summary>
    /// A failed driver install is logged but does not stop adapter creation; the adapter step runs
    /// whenever a driver path exists. A failed result with exit code 259 is not reported. A null
    /// installation result does not match the pattern and is treated as no error.
    /// </summary>
    public void EnsureAdapterDriversInstalled()
    {
        var driverPath = _pathProvider.GetDcoDriverPath();
        if (string.IsNullOrWhiteSpace(driverPath))
        {
            return;
        }

        var installationResult = _driverInstaller.InstallDriverFromInf(driverPath, true);
        if (installationResult is { Success: false } && (int)installationResult.ExitCode != 259)
        {
            var message = $"Failed to install DCO driver, exit code: {installationResult.ExitCode}";
            _logger.LogErrorReport(new DcoDriverFailedToInstallException(message), message);
        }

        var dcoInterfaces = EnsureAdapterInstalled();
        if (ShouldDisableDuplicateAddressDetection)
        {
            DisableDuplicateAddressDetection(dcoInterfaces);
        }
    }

    /// <summary>
    /// Returns the current interface map when any entry's value equals the adapter name. Otherwise
    /// it creates the adapter and returns a freshly read map when creation or recovery succeeds.
    /// When both fail it returns an empty map, which makes the later duplicate-address step a
    /// no-op.
    /// </summary>
    private Dictionary<string, string> EnsureAdapterInstalled()
    {
        var currentDcoInterfaces = _dcoDriverInterfaceManager.GetDcoInterfacesList(GetTapctlPath());
        // Not all values differing from the name means at least one value matches. An empty map
        // falls through to creation.
        if (!currentDcoInterfaces.All(x => x.Value != _dcoDriverInterfaceManager.AdapterName))
        {
            return currentDcoInterfaces;
        }

        var installResult = _dcoDriverInterfaceManager.CreateDcoInterface(GetTapctlPath());
        if (installResult.Success || HandleFailedInstallation(currentDcoInterfaces, installResult))
        {
            return _dcoDriverInterfaceManager.GetDcoInterfacesList(GetTapctlPath());
        }

        return new Dictionary<string, string>();
    }

    private void DisableDuplicateAddressDetection(Dictionary<string, string> dcoInterfaces)
    {
        // Only entries whose value matches the adapter name are touched, and the disabler receives
        // each matching entry's key.
        foreach (var interfaceName in dcoInterfaces
                     .Where(x => x.Value == _dcoDriverInterfaceManager.AdapterName)
                     .Select(x => x.Key))
        {
            _duplicateAddressDetectionDisabler.Disable(interfaceName);
        }
    }

    private bool HandleFailedInstallation(Dictionary<string, string> currentDcoInterfaces, TapCtlRunResult installResult)
    {
        // There are cases when interface mapping is broken and intermediate broken interface is created even though
        // tapctl executable fails. In such cases we can identify which interface was created, rename it and proceed with installation.
        var newDcoInterface = _dcoDriverInterfaceManager.GetDcoInterfacesList(GetTapctlPath())
            .Except(currentDcoInterfaces)
            .FirstOrDefault();

        // Except compares whole key-value pairs, so an entry whose value changed also counts as
        // new. When there is no new entry, FirstOrDefault yields a default pair whose null key
        // takes this branch.
        if (string.IsNullOrWhiteSpace(newDcoInterface.Key))
        {
            var message = $"Failed to install DCO adapter, exit code: {installResult.ExitCode}, error: {installResult.ErrorOutput}";
            _logger.LogErrorReport(new DcoDriverFailedToInstallException(message), message);
            return false;
        }

        // A null error output counts as no rename failure. The new interface is kept only when the
        // error output reports a rename failure and netsh then renames it successfully. Every
        // other outcome deletes the interface by its value and returns false.
        var renameFailed = installResult.ErrorOutput?.Contains("Error renaming adapter") ?? false;
        if (renameFailed && RenameAdapter(newDcoInterface))
        {
            return true;
        }

        _dcoDriverInterfaceManager.DeleteInterface(GetTapctlPath(), newDcoInterface.Value);

        return false;
    }

    private bool RenameAdapter(KeyValuePair<string, string> newDcoInterface)
    {
        // The process starter is given a 15 second timeout for the netsh call.
        var processStarter = new ProcessStarter { TimeOut = TimeSpan.FromSeconds(RenameNetshTimeoutSeconds) };

        ExecutionInfo cmdResult;
        try
        {
            // The entry's value is passed as the current interface name and the adapter name as
            // the new name, each quoted.
            cmdResult = processStarter.Cmd("netsh.exe", true, $"interface set interface name=\"{newDcoInterface.Value}\" newname=\"{_dcoDriverInterfaceManager.AdapterName}\"");
            if (cmdResult.Succeeded)
            {
                return true;
            }
        }
        catch (Exception e)
        {
            var message = "netsh failed to rename DCO adapter, error: " + e.Message;
            _logger.LogErrorReport(new DcoDriverFailedToInstallException(message), message);
            return false;
        }

        // Reached only when netsh ran but did not succeed; an exception has already returned false
        // in the catch block.
        var cmdResultMessage = $"Failed to rename DCO adapter, exit code: {cmdResult.ExitCode}, error: {cmdResult.ErrorOutput}";
        _logger.LogErrorReport(new DcoDriverFailedToInstallException(cmdResultMessage), cmdResultMessage);
        return false;
    }

    /// <summary>
    /// Rebuilt from the entry assembly directory on every call.
    /// </summary>
    private string GetTapctlPath() => Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), TapCtlFile);
}
