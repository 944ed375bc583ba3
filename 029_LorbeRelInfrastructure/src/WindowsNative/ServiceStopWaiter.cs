/*
 * Waits without blocking the caller until a named Windows service reports Stopped. The blocking
 * ServiceController wait runs on the thread pool.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using IServiceStopWaiter = LorbeRel.Infrastructure.Windows.WindowsNative.IServiceStopWaiter;

namespace LorbeRel.Infrastructure.WindowsNative;

public class ServiceStopWaiter : IServiceStopWaiter
{
    public async Task WaitForServiceToStop(string serviceName)
        => await Task.Run(() =>
        {
            using ServiceController controller = new(serviceName);
            // Waits up to 20 seconds. When the time runs out, WaitForStatus throws
            // System.ServiceProcess.TimeoutException, which the awaited task passes to the caller.
            controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(20));
        });
}
