using System;
using System.Linq;
using System.ServiceProcess;
using Liberation.Diagnostics.Logging;

namespace Liberation.Diagnostics.Internal.Reset
{
    /// <summary>
    /// Stops and starts a Windows service or, with isDriver, a kernel driver service. One that
    /// isn't installed is logged and skipped.
    /// </summary>
    internal class ServiceReset
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public void Shutdown(string serviceName, bool isDriver)
        {
            using var controller = Find(serviceName, isDriver);
            if (controller == null || controller.Status == ServiceControllerStatus.Stopped)
            {
                return;
            }
            controller.Stop();
            controller.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
        }

        public void Start(string serviceName, bool isDriver)
        {
            using var controller = Find(serviceName, isDriver);
            if (controller == null || controller.Status == ServiceControllerStatus.Running)
            {
                return;
            }
            controller.Start();
            controller.WaitForStatus(ServiceControllerStatus.Running, Timeout);
        }

        private ServiceController Find(string serviceName, bool isDriver)
        {
            var all = isDriver ? ServiceController.GetDevices() : ServiceController.GetServices();
            var found = all.FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
            foreach (var other in all.Where(s => s != found))
            {
                other.Dispose();
            }
            if (found == null)
            {
                _logger.Info($"Service {serviceName} is not installed");
            }
            return found;
        }
    }
}
