using Vanara.PInvoke;

namespace Melranex.Utils.Drivers
{
    /// <summary>
    /// The service settings DriverServiceConfig takes, named so callers need not import Vanara.
    /// </summary>
    public static class DriverServiceConfigTypes
    {
        public const AdvApi32.ServiceTypes SERVICE_KERNEL_DRIVER = AdvApi32.ServiceTypes.SERVICE_KERNEL_DRIVER;
    }

    public static class DriverServiceConfigStates
    {
        public const AdvApi32.ServiceStartType SERVICE_DEMAND_START = AdvApi32.ServiceStartType.SERVICE_DEMAND_START;
    }

    public static class DriverServiceConfigErrors
    {
        public const AdvApi32.ServiceErrorControlType SERVICE_ERROR_NORMAL = AdvApi32.ServiceErrorControlType.SERVICE_ERROR_NORMAL;
    }
}
