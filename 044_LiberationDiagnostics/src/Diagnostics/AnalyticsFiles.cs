using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    /// <summary>
    /// Lists the files of the Analytics folder under the app's data folder. A missing folder
    /// yields no files instead of throwing.
    /// </summary>
    public class AnalyticsFiles : IDiagnosticsFiles
    {
        private readonly string _analyticsFolder;

        public AnalyticsFiles(string lorbeRelLocalDataFolder)
        {
            _analyticsFolder = Path.Combine(lorbeRelLocalDataFolder, "Analytics");
        }

        public async Task<IEnumerable<string>> Files()
        {
            return Directory.Exists(_analyticsFolder)
                ? Directory.EnumerateFiles(_analyticsFolder)
                : new string[0];
        }
    }
}
