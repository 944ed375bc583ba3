/*
 * Builds log file paths in the LorbeRel\logs subfolder of the common application data folder.
 */
using System;
using System.IO;

namespace LorbeRel.Service.Logging
{
    public static class ServiceLogsPaths
    {
        internal static readonly string ApplicationDataPath = Path.Combine(Environment
            .GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "logs");

        public static string GetLogFilePath(string suffix = "")
        {
            // An empty suffix gives service-${shortdate}.nwl, and "FeatureConfig" gives
            // service-${shortdate}-featureconfig.nwl. A null suffix throws, because Length is read
            // first.
            return Path.Combine(ApplicationDataPath, suffix.Length == 0
                ? "service-${shortdate}.nwl"
                : "service-${shortdate}-" + suffix.ToLower() + ".nwl");
        }
    }
}
