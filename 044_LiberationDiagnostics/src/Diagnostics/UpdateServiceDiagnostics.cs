/*
 * Reports, as text lines, whether a Windows service is installed and, if it is, its version from
 * an uninstall registry key, its running status, its startup type and the product subkeys under
 * another registry key. Output wraps a lazily run iterator in an already completed task, so the
 * service lookup and the registry reads happen when the caller enumerates the result, not when
 * Output is awaited. A missing key, a missing value or a registry exception becomes "Not found"
 * instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Liberation.Diagnostics.Diagnostics
{
    public class UpdateServiceDiagnostics : IDiagnostics
    {
        private const string UninstallRegistryPath =
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{6E35DB82-3D19-4DD6-B8CB-F082815FDE18}_is1";
        private const string RegisteredAppsRegistryPath = @"SOFTWARE\DraviRel\InstalledProducts";
        private const string DefaultValue = @"Not found";

        public Task<IEnumerable<string>> Output()
        {
            return Task.FromResult(Diagnostics());

            IEnumerable<string> Diagnostics()
            {
                // UpdateService is a property that lists all services again on every access, so
                // this check and the status and startup lookups each query separately; the null
                // fallbacks in those helpers cover a service that disappears in between.
                if (UpdateService == null)
                {
                    yield return "Background update service is not installed";
                    yield break;
                }
                yield return "Background update service is installed";

                yield return $"Background update service version: {GetVersion(UninstallRegistryPath)}";
                yield return $"Background update service current state: {GetCurrentStatus()}";
                yield return $"Background update service startup type: {GetStartupType()}";
                yield return $"Registered apps from registry: {GetRegisteredAppsInfo(RegisteredAppsRegistryPath)}";
            }
        }

        /// <summary>
        /// Matches the service name case-insensitively and yields null when no service has that
        /// name.
        /// </summary>
        private ServiceController UpdateService => ServiceController.GetServices()
            .FirstOrDefault(s => s.ServiceName.Equals("PelmeVikService", StringComparison.OrdinalIgnoreCase));
        
        private string GetCurrentStatus()
        {
            return UpdateService?.Status.ToString() ?? DefaultValue;
        }
        
        private string GetStartupType()
        {
            return UpdateService?.StartType.ToString() ?? DefaultValue;
        }

        private string GetVersion(string registryPath)
        {
            try
            {
                using var registryKey = Registry.LocalMachine.OpenSubKey(registryPath);
                // An absent key path and a missing DisplayVersion value both give DefaultValue;
                // the using declaration disposes the key on return.
                return registryKey?.GetValue("DisplayVersion")?.ToString() ?? DefaultValue;
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
        
        private string GetRegisteredAppsInfo(string registryPath)
        {
            try
            {
                using var registryKey = Registry.LocalMachine.OpenSubKey(registryPath);
                if (registryKey == null) return DefaultValue;
                
                var productsInfo = string.Empty;
                var subKeys = registryKey.GetSubKeyNames();
                foreach (var subKeyName in subKeys)
                {
                    var subKey = registryKey.OpenSubKey(subKeyName);
                    // A product subkey with no Name value is reported as "Not found".
                    var productName = subKey?.GetValue("Name")?.ToString() ?? DefaultValue;
                    // Builds one space-separated string: subkeys A (Name X) and B (no Name) give
                    // "A (name: X) B (name: Not found) " with a trailing space, and a key with no
                    // subkeys gives an empty string, not DefaultValue.
                    productsInfo += $"{subKeyName} (name: {productName}) ";
                }
                return productsInfo;
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
    }
}
