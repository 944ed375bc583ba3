/*
 * Supplies the paths of the files directly inside one folder for the diagnostics output. The
 * folder is checked and listed lazily, only when the caller enumerates the sequence that Files
 * returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class FeatureConfigFiles : IDiagnosticsFiles
    {
        private readonly string _featureConfigsFolder;

        public FeatureConfigFiles(string featureConfigsFolder)
        {
            _featureConfigsFolder = featureConfigsFolder;
        }

        public async Task<IEnumerable<string>> Files()
        {
            return EnumerateAllFilesInFolder(_featureConfigsFolder);
        }

        private static IEnumerable<string> EnumerateAllFilesInFolder(string folder)
        {
            // A missing folder yields an empty sequence instead of throwing.
            if (!Directory.Exists(folder))
            {
                yield break;
            }

            foreach (var filePath in Directory.EnumerateFiles(folder))
            {
                yield return filePath;
            }
        }
    }
}
