/*
 * Builds the threat-protection executable path from the directory of the running executable, a
 * fixed subfolder and a file name. For example, "C:\App\svc.exe" gives "C:\App\DraviRel
 * ThreatProtection\dravirel-threatprotection-service.exe".
 */
using Liberation.Configuration;
using System.IO;

namespace LorbeRel.Service
{
    public static class ThreatProtectionConfig
    {
        private static readonly string ThreatProtectionFolder = "DraviRel ThreatProtection";
        public static string GetThreatProtectionAppPath()
        {
            return Path.Combine(GetThreatProtectionRootDirectory(), "dravirel-threatprotection-service.exe");
        }

        private static string GetThreatProtectionRootDirectory()
        {
            return Path.Combine(GetRootDirectory(), ThreatProtectionFolder);
        }

        private static string GetRootDirectory()
        {
            // GetDirectoryName returns null for a root path, and the following Path.Combine then
            // throws ArgumentNullException.
            return Path.GetDirectoryName(SandboxAssembliesCache.ExecutablePath);
        }
    }
}
