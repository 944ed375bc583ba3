/*
 * Waits on a background thread, for up to 20 seconds, for a named Windows service to reach
 * Stopped.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.WindowsNative
{
    public class ServiceStopWaiter : IServiceStopWaiter
    {
        public async Task WaitForServiceToStop(string serviceName)
        {
            await Task.Run(() =>
            {
                using (var controller = new ServiceController(serviceName))
                {
                    // If the deadline passes, WaitForStatus throws
                    // System.ServiceProcess.TimeoutException, which surfaces through the awaited
                    // task.
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(20));
                }
            });
        }
    }
}
