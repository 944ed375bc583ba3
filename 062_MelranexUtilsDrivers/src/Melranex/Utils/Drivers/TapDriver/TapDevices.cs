/*
 * Asks WMI for the signed drivers with the TAP hardware id and keeps the highest DriverVersion
 * that parses. An install is wanted when none is found or that version is below the bundled one,
 * as with 9.24.2 against 9.24.6.
 */
using System;
using System.Management;

namespace Melranex.Utils.Drivers.TapDriver
{
    /// <summary>
    /// Reads the version of the installed TAP driver from the signed-driver list.
    /// </summary>
    public class TapDevices : ITapDevices
    {
        public bool ShouldInstallLorbeRelDriver(Version bundledDriverVersion)
        {
            var installed = InstalledDriverVersion();
            return installed == null || installed < bundledDriverVersion;
        }

        private static Version InstalledDriverVersion()
        {
            Version newest = null;
            var query = "SELECT DriverVersion FROM Win32_PnPSignedDriver WHERE HardWareID = '"
                        + TapDriverInterfaceManager.HardwareId.Replace(@"\", @"\\") + "'";
            using (var searcher = new ManagementObjectSearcher(query))
            {
                foreach (var driver in searcher.Get())
                {
                    using (driver)
                    {
                        if (Version.TryParse(driver["DriverVersion"]?.ToString(), out var version)
                            && (newest == null || version > newest))
                        {
                            newest = version;
                        }
                    }
                }
            }

            return newest;
        }
    }
}
