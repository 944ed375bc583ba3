/*
 * Reports the properties of every video controller that WMI returns, as 'Property - value' lines.
 * Each adapter gets twelve lines, and the lines of all adapters are flattened into one sequence in
 * WMI's order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class GpuDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            const string ourQuery = "select * from Win32_VideoController";
            using (var searcher = new ManagementObjectSearcher(ourQuery))
            {
                // ToArray makes the query and every property read finish while the searcher is
                // still undisposed. Returning the lazy SelectMany would run them after the using
                // block had ended.
                return searcher.Get().Cast<ManagementObject>().SelectMany(GpuInfo).ToArray();
            }
        }

        private static IEnumerable<string> GpuInfo(ManagementObject gpu)
        {
            // A property with no value is formatted as an empty string, so its line still appears,
            // for example 'Name - '.
            yield return $"{"Name"} - {gpu["Name"]}";
            yield return $"{"DeviceID"} - {gpu["DeviceID"]}";
            yield return $"{"AdapterRAM"} - {gpu["AdapterRAM"]}";
            yield return $"{"AdapterDACType"} - {gpu["AdapterDACType"]}";
            yield return $"{"Monochrome"} - {gpu["Monochrome"]}";
            yield return $"{"InstalledDisplayDrivers"} - {gpu["InstalledDisplayDrivers"]}";
            yield return $"{"DriverDate"} - {gpu["DriverDate"]}";
            yield return $"{"DriverVersion"} - {gpu["DriverVersion"]}";
            yield return $"{"VideoProcessor"} - {gpu["VideoProcessor"]}";
            yield return $"{"VideoArchitecture"} - {gpu["VideoArchitecture"]}";
            yield return $"{"VideoModeDescription"} - {gpu["VideoModeDescription"]}";
            yield return $"{"VideoMemoryType"} - {gpu["VideoMemoryType"]}";
        }
    }
}
