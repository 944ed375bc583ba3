using System;
using System.ServiceProcess;

namespace Liberation.OS.Win32Services
{
    /// <summary>
    /// Looks at one Windows service, named when it is made.
    /// </summary>
    public class Win32ServiceManager
    {
        private readonly string _serviceName;

        public Win32ServiceManager(string serviceName)
        {
            _serviceName = serviceName;
        }

        /// <summary>
        /// A service that isn't installed counts as not running.
        /// </summary>
        public bool IsServiceRunning()
        {
            try
            {
                using var controller = new ServiceController(_serviceName);
                return controller.Status == ServiceControllerStatus.Running;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
