/*
 * Installs, uninstalls, starts and stops a driver that runs as a Windows service, and checks
 * whether the installed copy matches the bundled .sys file. Install first uninstalls any driver of
 * the same name, stopping its service when a status is reported, then delegates to
 * IDriverInstaller. The version check compares the four-part file version of the bundled file,
 * read with FileVersionInfo, against the path and version that IDriverLookup reports for the
 * installed driver. Start and Stop read the service status first and skip the call when the
 * service is already in the target state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using Liberation.OS.Drivers;
using Melranex.Utils.Drivers;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Windows;

namespace ThreatProtectionService.Infrastructure.DriverManagement;

public class DriverManager : IDriverManager
{
    private readonly IDriverInstaller _driverInstaller;
    private readonly IWinServiceInteractor _winServiceInteractor;
    private readonly IDriverLookup _driverLookup;
    private readonly ILogger<DriverManager> _log;

    public DriverManager(IDriverInstaller driverInstaller, IWinServiceInteractor winServiceInteractor, IDriverLookup driverLookup, ILogger<DriverManager> log)
    {
        _driverInstaller = driverInstaller;
        _winServiceInteractor = winServiceInteractor;
        _driverLookup = driverLookup;
        _log = log;
    }

    public void Install(DriverServiceConfig driverServiceConfig)
    {
        var driverName = driverServiceConfig.Name;
        var driverPath = driverServiceConfig.SysPath;

        // The bundled file is checked before the current driver is removed, so a missing file
        // throws FileNotFoundException and leaves any installed driver in place.
        if (!File.Exists(driverPath))
        {
            throw new FileNotFoundException(driverPath);
        }

        // Installing over an existing driver is handled by removing it first; Uninstall returns
        // without action when nothing is installed.
        Uninstall(driverName);

        // The version is read only for the log line; the installer receives the whole config.
        var driverVersion = AcquireBundledDriverVersion(driverPath);
        _log.LogInformation("Installing driver '{Name}' version '{Version}' from [{Path}] ...", driverName, driverVersion, driverPath);

        _driverInstaller.Install(driverServiceConfig);
    }

    public void Uninstall(string driverName)
    {
        if (!_driverInstaller.IsInstalled(driverName))
        {
            _log.LogInformation("Driver {Name} is not installed", driverName);
            return;
        }

        _log.LogInformation("Driver {Name} is already installed", driverName);

        var winServiceStatus = _winServiceInteractor.GetStatus(driverName);
        // A null status is taken to mean there is no service to stop. Any other status, including
        // Stopped, goes to Stop, which itself skips a stopped service.
        if (winServiceStatus is not null)
        {
            Stop(driverName);
        }

        var driverInfo = AcquireInstalledDriverVersionInfo(driverName);
        // When the installed driver info or its fields are unavailable, "n/a" is logged in place
        // of the version and path.
        _log.LogInformation("Uninstalling driver '{Name}' version '{Version}' from [{Path}] ...",
            driverName, driverInfo?.FileVersion?.ToString() ?? "n/a", driverInfo?.FilePath ?? "n/a");

        _driverInstaller.Uninstall(driverName);
    }

    public bool IsCurrentVersionInstalled(string driverPath, string driverName)
    {
        var installedDriverInfo = AcquireInstalledDriverVersionInfo(driverName);
        var bundledDriverVersion = AcquireBundledDriverVersion(driverPath);

        if (installedDriverInfo is null ||
            !string.Equals(installedDriverInfo.FilePath, driverPath, StringComparison.OrdinalIgnoreCase) ||
            installedDriverInfo.FileVersion != bundledDriverVersion)
        {

            _log.LogWarning(
                 "Mismatched {Name} driver detected!\r\n" +
                 "Installed driver version: {InstalledVersion}\r\n" +
                 "Installed driver path: {InstalledPath}\r\n" +
                 "Bundled driver version: {BundledVersion}\r\n" +
                 "Bundled driver path: {BundledPath}",
                 driverName,
                 installedDriverInfo?.FileVersion?.ToString() ?? "n/a",
                 installedDriverInfo?.FilePath ?? "n/a",
                 bundledDriverVersion,
                 driverPath);

            return false;
        }

        return true;
    }

    public void Start(string driverName)
    {
        var winServiceStatus = _winServiceInteractor.GetStatus(driverName);
        // Any status other than Running, including null, leads to a start request.
        if (winServiceStatus == ServiceControllerStatus.Running)
        {
            _log.LogInformation("No need to start driver service. {Name} driver service already running", driverName);
            return;
        }

        _log.LogInformation("Starting {Name} driver service ...", driverName);
        _winServiceInteractor.Start(driverName);
    }

    public void Stop(string driverName)
    {
        var winServiceStatus = _winServiceInteractor.GetStatus(driverName);
        // Only Stopped skips the call; a pending state or a null status still issues a stop
        // request.
        if (winServiceStatus == ServiceControllerStatus.Stopped)
        {
            _log.LogInformation("No need to stop driver service. {Name} driver service is not running", driverName);
            return;
        }

        _log.LogInformation("Stopping {Name} driver service ...", driverName);
        _winServiceInteractor.Stop(driverName);
    }

    private static Version AcquireBundledDriverVersion(string driverPath) =>
        ConvertVersionInfoToVersion(FileVersionInfo.GetVersionInfo(driverPath));

    private DriverInfo? AcquireInstalledDriverVersionInfo(string driverName) =>
        _driverLookup.GetDriverInfo(driverName);

    private static Version ConvertVersionInfoToVersion(FileVersionInfo versionInfo) => new(
        versionInfo.FileMajorPart,
        versionInfo.FileMinorPart,
        versionInfo.FileBuildPart,
        versionInfo.FilePrivatePart);
}
