/*
 * Clears Windows-level routing before the meshnet NAT starts. It stops the RemoteAccess service if
 * that service is running or starting, and writes 0 to the IpEnableRouter value under the Tcpip
 * parameters key, which is Windows' own IP forwarding switch. Failures are logged and sent to
 * crash reporting, not thrown.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Liberation.OS.WindowsRegistry;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Meshnet;

public class DraviRelRoutingPrerequisiteManager : IDraviRelRoutingPrerequisiteManager
{
    private const string RoutingRegistryKey = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
    private const string WindowsRoutingServiceName = "RemoteAccess";
    private const string RoutingRegistryValue = "IpEnableRouter";

    private readonly ILogger _log;
    private readonly ICrashReporting _crashReporting;
    private readonly IRegistryManager _windowsRegistryManager;

    public DraviRelRoutingPrerequisiteManager(
        ICrashReporting crashReporting,
        IRegistryManager windowsRegistryManager,
        ILogger<DraviRelRoutingPrerequisiteManager> log)
    {
        _crashReporting = crashReporting;
        _windowsRegistryManager = windowsRegistryManager;
        _log = log;
    }

    public void ExecutePrerequisiteCleanup()
    {
        try
        {
            // StopService catches its own errors, so the registry write still runs when stopping
            // fails, and only registry errors reach the outer catch.
            StopService(WindowsRoutingServiceName);
            _windowsRegistryManager.SetLocalMachineRegistryValue(RoutingRegistryKey, RoutingRegistryValue, 0);
        }
        catch (Exception exception)
        {
            _log.LogError("Failed to execute routing prerequisite cleanup");
            _crashReporting.SendException(exception);
        }
    }

    private void StopService(string serviceName)
    {
        try
        {
            var services = ServiceController.GetServices();
            // Service names are matched without regard to case. A missing service gives null, and
            // the null-conditional check then skips Stop.
            var windowsRoutingService =
                services.FirstOrDefault(x => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
            if (windowsRoutingService?.Status is ServiceControllerStatus.Running
                or ServiceControllerStatus.StartPending)
            {
                // Stop sends the stop request without waiting for the service to reach Stopped.
                windowsRoutingService.Stop();
            }
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to stop service");
        }
    }
}
