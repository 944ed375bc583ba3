using Microsoft.Win32;
using LorbeRel.Nat.Mapping;
using LorbeRel.Nat.NetworkNotifications;
using System;
using System.ServiceProcess;

namespace LorbeRel.Nat.Utilities
{
    /// <summary>
    /// Class which imitates actions performed by PowerShell.
    /// </summary>
    public static class PowerShellUtilities
    {
        private const string RoutingRegistryKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
        private const string RoutingRegistryValue = "IpEnableRouter";

        /// <summary>
        /// The name of service in the system control.
        /// </summary>
        public const string WindowsRoutingService = "RemoteAccess";

        /// <summary>
        /// Checks whether the registry key has been already set.
        /// </summary>
        /// <returns>True - value is 1, false value 0 or unreachable</returns>
        public static bool IsRegistrySet()
        {
            // Returns false rather than throwing if the key is missing, the value is not an int,
            // or access is denied, so callers treat "unknown" as "not set".
            try { return (int)Registry.GetValue(RoutingRegistryKey, RoutingRegistryValue, 0) == 1; } catch { return false; }
        }

        /// <summary>
        /// Sets the routing registry key.
        /// <example>For instance: HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters</example>
        /// </summary>
        /// <returns>True - when the gateway could be updated.</returns>
        public static bool SetRegistryKey()
        {
            if (!IsRegistrySet())
                Registry.SetValue(RoutingRegistryKey, RoutingRegistryValue, 1, RegistryValueKind.DWord);

            // The result reflects only the gateway refresh; the registry write above runs whether
            // or not the refresh succeeds, and it is skipped when the value is already 1.
            return GatewayAutomaticUpdate.UpdateGatewayFromInterface() != null;
        }

        /// <summary>
        /// Clears the routing registry key.
        /// </summary>
        /// <param name="routingOptions">The list of parameters and options.</param>
        internal static void ClearRegistryKey(RoutingOptions routingOptions)
        {
            Registry.SetValue(RoutingRegistryKey, RoutingRegistryValue, 0, RegistryValueKind.DWord);

            var service = new ServiceController
            {
                ServiceName = WindowsRoutingService
            };

            routingOptions.OnLogAction.Invoke(MelranexLogLevel.Information, "Stopping service");

            // The start mode goes back to Manual before stopping, so the service does not come
            // back on its own at the next boot.
            ServiceHelper.ChangeStartMode(service, ServiceStartMode.Manual);

            if (service.Status != ServiceControllerStatus.Stopped)
            {
                service.Stop();
                // Blocks with no timeout until the service reports Stopped.
                service.WaitForStatus(ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// This function starts the service only if it has been already stopped.
        /// </summary>
        /// <param name="routingOptions">The configuration for service.</param>
        /// <returns>False when the service could not be started.</returns>
        public static bool StartServiceIfNotAlreadyStarted(RoutingOptions routingOptions)
        {
            var service = new ServiceController
            {
                ServiceName = WindowsRoutingService
            };

            routingOptions.OnLogAction.Invoke(MelranexLogLevel.Information, "Set service startup to automatic");
            // The start mode is switched to Automatic before the status check, so it changes even
            // when the service is already running or fails to start.
            ServiceHelper.ChangeStartMode(service, ServiceStartMode.Automatic);

            // Only Stopped and Running get handling; any other state, such as StartPending,
            // StopPending or Paused, falls through and the method still returns true without
            // starting anything.
            switch (service.Status)
            {
                case ServiceControllerStatus.Stopped:
                    try
                    {
                        service.Start();
                        // Blocks with no timeout until the service reports Running.
                        service.WaitForStatus(ServiceControllerStatus.Running);
                    }
                    catch (InvalidOperationException ex)
                    {
                        routingOptions.OnLogAction.Invoke(MelranexLogLevel.Error, $"Cannot start service: RemoteAccess. Error: {ex.Message}");
                        return false;
                    }
                    break;
                case ServiceControllerStatus.Running:
                    routingOptions.OnLogAction.Invoke(MelranexLogLevel.Information, $"Service '{WindowsRoutingService}' is already started.");
                    break;
            }

            return true;
        }
    }
}
