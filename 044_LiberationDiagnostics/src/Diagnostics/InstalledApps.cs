/*
 * Lists installed products from the WMI Win32_Product class as 'name, Version: version' lines. The
 * lines are then de-duplicated, sorted and joined into one newline-separated entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class InstalledApps : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            var installedApps = GetInstalledAppsFromWmic().Distinct().OrderBy(p => p);
            return new[] { string.Join(System.Environment.NewLine, installedApps) };
        }

        private List<string> GetInstalledAppsFromWmic()
        {
            using (var mos = new ManagementObjectSearcher(new WqlObjectQuery("SELECT * FROM Win32_Product"))
            )
            {
                // ToList reads every result before the searcher is disposed at the end of the
                // using block.
                return GetInstalledApps(mos).ToList();
            }
        }

        internal static IEnumerable<string> GetInstalledApps(ManagementObjectSearcher objectSearcher)
        {
            foreach (var inst in objectSearcher.Get())
            {
                var installName = inst["Name"] as string;
                // Entries whose Name is missing or not a string are skipped. A missing Version
                // only leaves the text after 'Version: ' empty.
                if (installName != null)
                {
                    var installVersion = inst["Version"] as string;
                    yield return $"{installName}, Version: {installVersion}";
                }
            }
        }
    }
}
