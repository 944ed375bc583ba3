/*
 * Starts, stops and queries Windows services through ServiceController. Start and Stop first wait
 * for any pending transition to settle, then issue the command and wait for the final state. Each
 * wait is limited by the same timeout. Any failure, including a timeout or an unknown service
 * name, is logged and swallowed, so neither method throws. The query methods look the service up
 * by name, ignoring case, and treat no match as null.
 */
using System.ServiceProcess;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;

namespace ThreatProtectionService.Infrastructure.Windows;

public class WinServiceInteractor : IWinServiceInteractor
{
    /// <summary>
    /// Fixed at 30 seconds; it limits each individual wait, so one Start or Stop can take up to
    /// twice this long.
    /// </summary>
    private readonly TimeSpan _stateTransitionTimeout;
    private readonly ILogger<WinServiceInteractor> _logger;

    public WinServiceInteractor(ILogger<WinServiceInteractor> logger)
    {
        _stateTransitionTimeout = TimeSpan.FromSeconds(30);
        _logger = logger;
    }

    public void Start(string serviceName)
    {
        try
        {
            // Disposed when the method exits; querying a name that matches no service throws, and
            // that ends in the catch below.
            using var service = new ServiceController(serviceName);
            if (service.Status == ServiceControllerStatus.Running)
            {
                _logger.LogInformation("Service '{ServiceName}' already running", serviceName);
                return;
            }

            // A pending transition must settle before the service can be started or continued.
            // A stop in progress is waited on until stopped; every other state needs no wait.
            var newState = service.Status switch
            {
                ServiceControllerStatus.PausePending => ServiceControllerStatus.Paused,
                ServiceControllerStatus.StartPending or ServiceControllerStatus.ContinuePending
                    => ServiceControllerStatus.Running,
                _ => ServiceControllerStatus.Stopped,
            };
            // Stopped is both the target for StopPending and the fallback for every settled state,
            // so StopPending is tested by name. Example: StopPending waits until Stopped and then
            // starts, while Stopped or Paused skips straight to the command.
            if (newState != ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending)
            {
                _logger.LogInformation(
                    "Service '{ServiceName}' state is {Status}. Waiting for transition to {NewState}",
                    serviceName,
                    service.Status,
                    newState);
                // WaitForStatus throws System.ServiceProcess.TimeoutException if the target is not
                // reached in time, and that ends in the catch.
                service.WaitForStatus(newState, _stateTransitionTimeout);
                if (service.Status != newState)
                {
                    throw new System.ServiceProcess.TimeoutException(
                        $"Service '{serviceName}' did not reach state {newState}.");
                }

                _logger.LogInformation(
                    "Service '{ServiceName}' status changed to {status}. Continue...", serviceName, service.Status);
            }

            _logger.LogInformation(
                "Service '{ServiceName}' state is {Status}. Trying to start...",
                serviceName,
                service.Status);
            // A paused service is resumed with Continue rather than Start; e.g. PausePending waits
            // until Paused and then continues.
            if (service.Status == ServiceControllerStatus.Paused)
            {
                service.Continue();
            }
            else
            {
                service.Start();
            }

            // A timeout here throws and is reported by the catch; success is only logged.
            service.WaitForStatus(ServiceControllerStatus.Running, _stateTransitionTimeout);
            _logger.LogInformation(
                "Service '{ServiceName}' status changed to {Status}", serviceName, service.Status);
        }
        catch (Exception ex)
        {
            // Start returns normally even when the service did not start, so callers must check
            // GetStatus or ServiceIsRunning for the outcome.
            _logger.LogErrorReport(ex, $"Failed to interact with service '{serviceName}'");
        }
    }

    public void Stop(string serviceName)
    {
        try
        {
            using var service = new ServiceController(serviceName);
            if (service.Status == ServiceControllerStatus.Stopped)
            {
                _logger.LogWarning("Service '{ServiceName}' already stopped", serviceName);
                return;
            }

            // StartPending and ContinuePending must reach Running, and PausePending must reach
            // Paused, before a stop request is issued. Running, Paused and StopPending map to
            // Stopped and need no wait.
            var newState = service.Status switch
            {
                ServiceControllerStatus.StartPending or ServiceControllerStatus.ContinuePending
                    => ServiceControllerStatus.Running,
                ServiceControllerStatus.PausePending => ServiceControllerStatus.Paused,
                _ => ServiceControllerStatus.Stopped,
            };
            // Example: a service in StartPending is waited on until Running and then stopped.
            if (newState != ServiceControllerStatus.Stopped)
            {
                _logger.LogInformation(
                    "Service '{ServiceName}' state is {Status}. Waiting for transition to {NewState}",
                    serviceName,
                    service.Status,
                    newState);
                service.WaitForStatus(newState, _stateTransitionTimeout);
                if (service.Status != newState)
                {
                    throw new System.ServiceProcess.TimeoutException(
                        $"Service '{serviceName}' did not reach state {newState}.");
                }

                _logger.LogInformation(
                    "Service '{ServiceName}' status changed to {Status}. Continue...", serviceName, service.Status);
            }

            _logger.LogInformation(
                "Service '{ServiceName}' state is {Status}. Trying to stop...", serviceName, service.Status);
            // Applies to both Running and Paused services.
            service.Stop();
            service.WaitForStatus(ServiceControllerStatus.Stopped, _stateTransitionTimeout);
            _logger.LogInformation(
                "Service '{ServiceName}' status changed to {Status}", serviceName, service.Status);
        }
        catch (Exception ex)
        {
            // As with Start, failure is only logged, and the caller sees a normal return.
            _logger.LogErrorReport(ex, $"Failed to interact with service '{serviceName}'");
        }
    }

    public bool ServiceIsRunning(string serviceName)
    {
        // A name with no match yields null and therefore false; disposing a null controller in a
        // using declaration is skipped.
        using var service = GetService(serviceName);
        return service?.Status == ServiceControllerStatus.Running;
    }

    /// <summary>
    /// True whenever the name-based lookup finds a match.
    /// </summary>
    public bool Exists(string serviceName) => GetService(serviceName) != null;

    public ServiceControllerStatus? GetStatus(string serviceName)
    {
        using var service = GetService(serviceName);
        // Null means no matching service, so callers can tell a missing service from a stopped
        // one.
        return service?.Status;
    }

    /// <summary>
    /// Matches service names case-insensitively under the current culture and returns null when
    /// nothing matches.
    /// </summary>
    private static ServiceController? GetService(string serviceName) =>
        ServiceController.GetDevices().FirstOrDefault(
            s => s.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
}
