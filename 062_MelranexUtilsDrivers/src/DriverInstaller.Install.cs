using System;
using Vanara.PInvoke;

namespace Melranex.Utils.Drivers
{
    public partial class DriverInstaller
    {
        /// <summary>
        /// Creates the driver service from the config; like Uninstall, a failing step surfaces as
        /// an exception once the handles are disposed.
        /// </summary>
        public void Install(DriverServiceConfig driverServiceConfig)
        {
            using (var scm = GetServiceManager())
            using (var service = AdvApi32.CreateService(
                       scm,
                       driverServiceConfig.Name,
                       driverServiceConfig.DisplayName,
                       driverServiceConfig.Access,
                       driverServiceConfig.Type,
                       driverServiceConfig.StartType,
                       driverServiceConfig.ErrorControlType,
                       driverServiceConfig.SysPath,
                       driverServiceConfig.LoadOrderGroup,
                       out _,
                       driverServiceConfig.Dependencies))
            {
                if (!service.IsInvalid)
                {
                    return;
                }
            }

            Win32Error.ThrowLastError();
        }

        /// <summary>
        /// True when the service control manager knows a service of that name.
        /// </summary>
        public bool IsInstalled(string serviceName)
        {
            using (var scm = GetServiceManager())
            using (var service = AdvApi32.OpenService(scm, serviceName, AdvApi32.ServiceAccessTypes.SERVICE_ALL_ACCESS))
            {
                return !service.IsInvalid;
            }
        }
    }
}
