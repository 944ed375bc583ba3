#nullable enable
using System.IO;
using Microsoft.Extensions.Logging;
using Liberation.Configuration;
using BrareVan.Utils.Drivers;
using BrareVan.Utils.Drivers.TapDriver;
using LorbeRel.Core.Interfaces.Files;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public class TapDriverInstaller : ITapDriverInstaller
{
    private readonly IDriverInstaller _driverInstaller;
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly ITapDevices _tapDevices;
    private readonly IFileVersionParser _fileVersionParser;
    private readonly ILogger<TapDriverInstaller> _logger;

    private const string DriverInfFile = @"Drivers/OemVista.inf";
    private const string DriverSysFile = @"Drivers/taplorberel.sys";

    public TapDriverInstaller(IDriverInstaller driverInstaller,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        ITapDevices tapDevices,
        IFileVersionParser fileVersionParser,
        ILogger<TapDriverInstaller> logger)
    {
        _driverInstaller = driverInstaller;
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _tapDevices = tapDevices;
        _fileVersionParser = fileVersionParser;
        _logger = logger;
    }

    /// <summary>
    /// Returns true when no install is needed, so callers can go on to adapter setup. That decision
    /// compares the version of the bundled .sys file with what the device list reports.
    /// </summary>
    public bool InstallDriver()
    {
        if (!_tapDevices.ShouldInstallLorbeRelDriver(_fileVersionParser.GetFileVersion(GetDriverSysFilePath())))
        {
            return true;
        }

        var result = _driverInstaller.InstallDriverFromInf(GetDriverInfFilePath(), true);

        if (!result.Success)
        {
            _logger.LogError($"Tap Driver installation failed: {result.ExitCode}");
        }

        // A failed install returns false, which stops adapter creation in TapInitializer.
        return result.Success;
    }

    private string GetDriverInfFilePath() => Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), DriverInfFile);

    private string GetDriverSysFilePath() => Path.Combine(_sandboxAssembliesCacheProvider.EntryAssemblyDirectory(), DriverSysFile);
}
