/*
 * Starts a Windows service by name, or attaches to it, and returns a task that ends when the
 * service's process exits. The name is checked against the installed services first, and a missing
 * service faults the task at once. The rest runs on the thread pool. A running service is watched
 * as it is, a start-pending one gets 20 seconds to reach Running, a stop-pending one gets 20
 * seconds to stop and is then started, and a stopped one is started.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class ServiceStarter
{
    /// <summary>
    /// Each call sets this field and the helpers read it, so they work on the name from the latest
    /// call.
    /// </summary>
    private string _serviceName;
    private readonly ILogger<ServiceStarter> _logger;

    public ServiceStarter(ILogger<ServiceStarter> logger)
    {
        _logger = logger;
    }

    public Task StartAndWaitUntilExitAsync(string serviceName)
    {
        var taskCompletionSource = new TaskCompletionSource<object>();
        _serviceName = serviceName;

        var isServiceInTheList = ServiceController.GetServices().Any(s => s.ServiceName.Equals(_serviceName, StringComparison.OrdinalIgnoreCase));
        if (!isServiceInTheList)
        {
            _logger.LogWarning("Service {serviceName} was not found", serviceName);
            taskCompletionSource.TrySetException(new InvalidOperationException("Service " + _serviceName + " was not found"));
            return taskCompletionSource.Task;
        }

        // Task.Run is not awaited; its outcome reaches the caller only through
        // taskCompletionSource.
        Task.Run(() =>
        {
            using var serviceController = new ServiceController(_serviceName);

            // A running service is not restarted; its process exit is watched instead.
            if (serviceController.Status == ServiceControllerStatus.Running)
            {
                _logger.LogInformation("Service is running");
                TryHookToServiceProcessExitOrSetResult(taskCompletionSource);
                return;
            }

            if (serviceController.Status == ServiceControllerStatus.StartPending)
            {
                _logger.LogInformation("Service start is pending");

                try
                {
                    // Only timeouts are caught here; after 20 seconds the task faults with the
                    // timeout exception.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(20));
                }
                catch (Exception ex) when (IsTimeout(ex))
                {
                    taskCompletionSource.TrySetException(ex);
                    return;
                }
            }

            if (serviceController.Status == ServiceControllerStatus.StopPending)
            {
                _logger.LogInformation("Service is stopped");
                try
                {
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(20));
                }
                catch (Exception ex) when (IsTimeout(ex))
                {
                    taskCompletionSource.TrySetResult(ex);
                    return;
                }

                TryStart(serviceController, taskCompletionSource);
                return;
            }

            if (serviceController.Status == ServiceControllerStatus.Stopped)
            {
                TryStart(serviceController, taskCompletionSource);
            }
        });

        return taskCompletionSource.Task;
    }

    private void TryStart(ServiceController serviceController, TaskCompletionSource<object> taskCompletionSource)
    {
        _logger.LogInformation("Starting service");

        try
        {
            serviceController.Start();
        }
        catch (Exception)
        {
            // A failed Start still falls back to watching any process that has the service name,
            // or completes at once if there is none.
            TryHookToServiceProcessExitOrSetResult(taskCompletionSource);
            return;
        }

        TryHookToServiceProcessExitOrSetResult(taskCompletionSource);
    }

    private void TryHookToServiceProcessExitOrSetResult(TaskCompletionSource<object> taskCompletionSource)
    {
        // Only the first process with a matching name is watched. If none is found, the task
        // completes with null at once.
        var process = Process.GetProcessesByName(_serviceName).FirstOrDefault();

        if (process is null)
        {
            taskCompletionSource.TrySetResult(null);
            return;
        }

        process.EnableRaisingEvents = true;
        process.Exited += (s, e) =>
        {
            taskCompletionSource.TrySetResult(null);
        };
    }

    private static bool IsTimeout(Exception ex)
    {
        // WaitForStatus throws the System.ServiceProcess TimeoutException; System.TimeoutException
        // is matched as well.
        return ex is System.TimeoutException || ex is System.ServiceProcess.TimeoutException;
    }
}
