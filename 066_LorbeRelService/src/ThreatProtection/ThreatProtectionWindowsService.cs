/*
 * Installs, starts, stops and queries the threat protection Windows service by name. Starting is a
 * full reinstall. Any existing service is uninstalled, a new one is registered for the app path
 * with the optional version as a command-line argument, and the service is looked up again and
 * started. Each lookup enumerates all services again through IServiceControllerWrapper. Install,
 * start and stop failures are caught, reported to crash reporting and logged.
 */
using System;
using System.ServiceProcess;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Service.HealthCheck;

namespace LorbeRel.Service.ThreatProtection;

public class ThreatProtectionWindowsService : IThreatProtectionWindowsService
{
    /// <summary>
    /// FindThreatProtectionService matches this name case-insensitively, and install and uninstall
    /// use it too.
    /// </summary>
    private const string ThreatProtectionServiceName = "dravirel-threatprotection-service";
    private readonly ILog _log = LogProvider.GetLogger("ThreatProtection");
    private readonly IServiceInstaller _serviceInstaller;
    private readonly IServiceControllerWrapper _serviceController;
    private readonly ICrashReporting _crashReporting;

    public ThreatProtectionWindowsService(IServiceInstaller serviceInstaller, IServiceControllerWrapper serviceController,
        ICrashReporting crashReporting)
    {
        _serviceInstaller = serviceInstaller;
        _serviceController = serviceController;
        _crashReporting = crashReporting;
    }

    public void StartService(string version = "")
    {
        // Uninstalling first means every start registers the service afresh, so the current app
        // path and version reach the service's command line.
        UninstallService();

        _log.Debug("Service does not exist {threatProtectionServiceName} -  trying to install from [{threatProtectionAppPath}]",
            ThreatProtectionServiceName,
            ThreatProtectionConfig.GetThreatProtectionAppPath());
        InstallService(ThreatProtectionServiceName,
            ThreatProtectionConfig.GetThreatProtectionAppPath(),
            version);

        // The service is looked up again after install. If the install failed and no service
        // exists, nothing is started and only a debug line is written.
        var serviceToStart = FindThreatProtectionService();
        if (serviceToStart != null)
        {
            try
            {
                _log.Debug("Service does exist - starting");
                LogInfo($"Starting {ThreatProtectionServiceName} service");
                serviceToStart.Start();
                // A timeout from WaitForStatus or a failing Start lands in the catch below. A
                // status other than Running after the wait is reported without throwing.
                serviceToStart.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                if(serviceToStart.Status != ServiceControllerStatus.Running)
                {
                    _crashReporting.SendException(
                        new UnableToStartThreatProtectionException($"Exiting TP service start via client with status: {serviceToStart.Status}"), true, true);
                }
            }
            catch (Exception exception)
            {
                _log.Debug("ThreatProtection StartService failed with status: {serviceToStartStatus}, ",
                    exception,
                    serviceToStart.Status);

                _crashReporting.SendException(
                    new UnableToStartThreatProtectionException($"ThreatProtection StartService failed with status: {serviceToStart.Status}", exception), true, true);
            }
        }
        else
        {
            _log.Debug("Service does not exist - nothing to start");
        }
    }
    
    public void StopService()
    {
        var serviceToStop = FindThreatProtectionService();
        if (serviceToStop != null)
        {
            try
            {
                _log.Debug("Service does exist - stopping");
                LogInfo($"Stopping {ThreatProtectionServiceName} service");
                serviceToStop.Stop();
                // Uses the same 30-second wait as start. A service that is still not Stopped is
                // reported, not retried.
                serviceToStop.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                if(serviceToStop.Status != ServiceControllerStatus.Stopped)
                {
                    _crashReporting.SendException(
                        new UnableToStopThreatProtectionException($"Exiting TP service stop via client with status: {serviceToStop.Status}"), true, true);
                }
            }
            catch (Exception exception)
            {
                _log.Debug("ThreatProtection StopService failed with status: {serviceToStopStatus}, ",
                    exception,
                    serviceToStop.Status);

                _crashReporting.SendException(
                    new UnableToStopThreatProtectionException($"ThreatProtection StopService failed with status: {serviceToStop.Status}", exception), true, true);
            }
        }
        else
        {
            _log.Debug("Service does not exist - nothing to stop");
        }
    }

    /// <summary>
    /// A missing service counts as not running.
    /// </summary>
    public bool IsRunning()
    {
        return FindThreatProtectionService()?.Status == ServiceControllerStatus.Running;
    }

    private void UninstallService()
    {
        _log.Debug("Uninstalling currently installed service");
        // A missing service skips the uninstall. An uninstall failure below is logged at debug
        // level only, and the install that follows still runs.
        if (FindThreatProtectionService() == null)
        {
            _log.Debug("Service not found, uninstall cancelled");
            return;
        }
        
        try
        {
            _serviceInstaller.Uninstall(ThreatProtectionServiceName);
        }
        catch (Exception exception)
        {
            _log.Debug("Service was not installed, ", exception);
        }
    }

    private ServiceController FindThreatProtectionService()
    {
        // Matching ignores case under the invariant culture. Array.Find returns null when no
        // service has this name, and callers treat that as not installed.
        return Array.Find(_serviceController.GetServices(), c => c.ServiceName.Equals(ThreatProtectionServiceName, StringComparison.InvariantCultureIgnoreCase));
    }

    private static void LogInfo(string message)
    {
        // Writes to the "Program" logger rather than this class's "ThreatProtection" logger.
        LogProvider.GetLogger("Program").Info(message);
    }

    private void InstallService(string name, string exePath, string version = "")
    {
        try
        {
            // A null, empty or whitespace version installs with the quoted executable path only.
            if (string.IsNullOrWhiteSpace(version))
            {
                _serviceInstaller.Install(name, name, "\"" + exePath + "\"",
                    "NetworkProvider", false);
            }
            else
            {
                // Quotes are stripped so the version cannot close its quoted argument: version
                // 1.2"3 becomes 1.23, and the arguments read "<exePath>" "appVersion-1.23".
                var safeVersion = version.Replace("\"", string.Empty);
                _serviceInstaller.Install(name, name, "\"" + exePath + "\" \"appVersion-" + safeVersion + "\"",
                    "NetworkProvider", false);
            }
        }
        catch (Exception exception)
        {
            // Failures are reported and logged but not rethrown, so StartService goes on to its
            // lookup.
            _log.Error("ThreatProtection InstallService failed, version used to install: {version}, ", exception, version);
            _crashReporting.SendException(
                new UnableToInstallThreatProtectionException("ThreatProtection InstallService failed, version used to install: " + version, exception), true, true);
        }
    }
}
