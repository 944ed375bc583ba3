using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    /// <summary>
    /// Lists the antivirus products Windows Security Center knows, with their state bits.
    /// </summary>
    public class AntivirusDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            using (var searcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT * FROM AntiVirusProduct"))
            {
                return searcher.Get().Cast<ManagementObject>()
                    .Select(av => $"{av["displayName"]}, State: {av["productState"]}, Path: {av["pathToSignedProductExe"]}")
                    .ToArray();
            }
        }
    }
}
