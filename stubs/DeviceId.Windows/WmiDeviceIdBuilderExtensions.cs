// Part of the DeviceId.Windows stand-in: hardware components read through WMI, as the package's
// WMI components do (Windows only; OnWindows does not run them elsewhere).
using System.Linq;
using System.Management;
using System.Runtime.Versioning;
using DeviceId.Components;
using DeviceId.Windows;

namespace DeviceId
{
    public static class WmiDeviceIdBuilderExtensions
    {
        public static WindowsDeviceIdBuilder AddDiskDriveSerialNumber(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("DiskDriveSerialNumber", new DeviceIdComponent(() => Wmi("Win32_DiskDrive", "SerialNumber")));

        public static WindowsDeviceIdBuilder AddNetworkAdapterPermanentAddress(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("NetworkAdapterPermanentAddress", new DeviceIdComponent(() => Wmi("MSFT_NetAdapter", "PermanentAddress", @"root\StandardCimv2", "ConnectorPresent = True")));

        public static WindowsDeviceIdBuilder AddNetworkAdapterSerialNumber(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("NetworkAdapterSerialNumber", new DeviceIdComponent(() => Wmi("Win32_NetworkAdapter", "GUID", filter: "PhysicalAdapter = True")));

        public static WindowsDeviceIdBuilder AddProcessorProcessorId(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("ProcessorId", new DeviceIdComponent(() => Wmi("Win32_Processor", "ProcessorId")));

        public static WindowsDeviceIdBuilder AddSmBiosSerialNumber(this WindowsDeviceIdBuilder builder) =>
            builder.AddComponent("SmBiosSerialNumber", new DeviceIdComponent(() => Wmi("Win32_BIOS", "SerialNumber")));

        /// <summary>
        /// The property's values over all instances, sorted and comma-joined; null when WMI is not there.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private static string Wmi(string className, string propertyName, string scope = @"root\cimv2", string filter = null)
        {
            try
            {
                var query = $"SELECT {propertyName} FROM {className}" + (filter == null ? string.Empty : $" WHERE {filter}");
                using var searcher = new ManagementObjectSearcher(scope, query);
                var values = searcher.Get().Cast<ManagementBaseObject>()
                    .Select(item => item[propertyName]?.ToString()?.Trim())
                    .Where(value => !string.IsNullOrEmpty(value))
                    .OrderBy(value => value)
                    .ToArray();
                return values.Length == 0 ? null : string.Join(",", values);
            }
            catch (ManagementException)
            {
                return null;
            }
        }
    }
}
