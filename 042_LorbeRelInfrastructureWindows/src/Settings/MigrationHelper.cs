/*
 * Finds the newest configuration version older than the running app so settings can be migrated
 * from it. It takes the current per-user config file path and goes up to the folder that holds one
 * subfolder per version. It then parses each subfolder name as a Version and picks the highest one
 * below the entry assembly version. Null means there is nothing to migrate.
 */
using System;
using System.Configuration;
using System.Linq;
using Liberation.Configuration;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings
{
    public class MigrationHelper : IMigrationHelper
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public Version GetOlderConfigVersion()
        {
            Version olderVersion = null;
            try
            {
                Version currentAppVersion = SandboxAssembliesCache.EntryAssemblyVersionObject();
                var currentUserConfigPath = ConfigurationManager
                    .OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal)
                    .FilePath;
                var currentUserConfigFileInfo = new System.IO.FileInfo(currentUserConfigPath);
                var currentUserConfigDirectory = currentUserConfigFileInfo.Directory;
                // With no parent folder there is nothing to compare, so null is returned without
                // logging.
                if (currentUserConfigDirectory?.Parent != null)
                {
                    // Example: folders 1.2.0, 1.3.0 and 2.0.0 with app version 2.0.0 leave 1.2.0
                    // and 1.3.0, and 1.3.0 wins. A folder name that doesn't parse makes new
                    // Version throw, so the lookup ends in the catch and returns null.
                    var olderUserConfig = currentUserConfigDirectory.Parent
                        .GetDirectories()
                        .Select(dir => new { dir, ver = new Version(dir.Name) })
                        .Where(a => a.ver < currentAppVersion)
                        .OrderByDescending(a => a.ver)
                        .Select(a => a.dir)
                        .FirstOrDefault();

                    if (olderUserConfig != null)
                    {
                        olderVersion = new Version(olderUserConfig.Name);
                    }
                    else
                    {
                        _log.Info("Older config file was not found. Skipping migration.");
                    }
                }
            }
            catch (Exception)
            {
                _log.Error("Exception while getting older config. Skipping migration.");
                return null;
            }

            return olderVersion;
        }
    }
}
