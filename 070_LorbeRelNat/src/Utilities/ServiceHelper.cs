/*
 * Changes a service's start type by running sc.exe config on it.
 */
using System.ServiceProcess;

namespace LorbeRel.Nat.Utilities
{
    internal static class ServiceHelper
    {
        /// <summary>
        /// Sets the service's start type through sc.exe.
        /// </summary>
        public static CommandRunnerResult ChangeStartMode(ServiceController service, ServiceStartMode mode)
        {
            // Only Automatic and Disabled map by name; Manual, Boot and System all become demand.
            var startType = mode switch
            {
                ServiceStartMode.Automatic => "auto",
                ServiceStartMode.Disabled => "disabled",
                _ => "demand"
            };
            // sc.exe requires the space after start=.
            return ProcessLauncher.Run("sc.exe", $"config \"{service.ServiceName}\" start= {startType}");
        }
    }
}
