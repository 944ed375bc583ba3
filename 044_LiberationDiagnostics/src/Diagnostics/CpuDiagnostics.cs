using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    /// <summary>
    /// Writes one block of properties per processor reported by WMI.
    /// </summary>
    public class CpuDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            using (var searcher = new ManagementObjectSearcher("select * from Win32_Processor"))
            {
                return searcher.Get().Cast<ManagementObject>().SelectMany(CpuInfo).ToArray();
            }
        }

        private static IEnumerable<string> CpuInfo(ManagementObject cpu)
        {
            yield return $"Name - {cpu["Name"]}";
            yield return $"Manufacturer - {cpu["Manufacturer"]}";
            yield return $"NumberOfCores - {cpu["NumberOfCores"]}";
            yield return $"NumberOfLogicalProcessors - {cpu["NumberOfLogicalProcessors"]}";
            yield return $"MaxClockSpeed - {cpu["MaxClockSpeed"]}";
            yield return $"LoadPercentage - {cpu["LoadPercentage"]}";
        }
    }
}
