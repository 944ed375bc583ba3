/*
 * Moves old per-user .NET settings folders into the folder that now holds the current user config,
 * and can later delete other version folders there. Both public methods find the current config
 * folder through GetCurrentConfigDirectory and work on its parent. The copy runs only when that
 * parent is missing and folders named LorbeRel.exe_* remain under LocalApplicationData\LorbeRel.
 * Each of those is copied into the parent and then deleted.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public static class ConfigFilesMigrationToStrongName
    {
        private static readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private const string SearchPattern = "LorbeRel.exe_*";

        public static void CopyConfigsToStrongNameDirectory()
        {
            try
            {
                var newGeneratedConfigFileDirectory = GetCurrentConfigDirectory();
                var strongNamedParentConfigDirectory = newGeneratedConfigFileDirectory?.Parent;

                // A null parent means the config path has no parent folder. An existing parent
                // means the new location is already in place, so no copy is done.
                if (strongNamedParentConfigDirectory == null || strongNamedParentConfigDirectory.Exists)
                {
                    return;
                }

                var parentFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel");

                var oldConfigDirectory = new DirectoryInfo(parentFolder);

                if (!oldConfigDirectory.Exists)
                {
                    return;
                }

                // The current config folder is left out, and the oldest folders come first, so
                // newer folders are copied into the shared target last.
                var configDirectories = oldConfigDirectory
                    .GetDirectories(SearchPattern, SearchOption.TopDirectoryOnly)
                    .Where(d => d.FullName != newGeneratedConfigFileDirectory.FullName)
                    .OrderBy(d => d.LastWriteTimeUtc)
                    .ToArray();

                if (configDirectories.Length == 0)
                {
                    return;
                }

                // The target is created once, before the loop, because every old folder is copied
                // into it.
                Directory.CreateDirectory(strongNamedParentConfigDirectory.FullName);

                foreach (var oldUserSettingsDir in configDirectories)
                {
                    _log.InfoFormat("Copying {oldUserSettingsDir} to {newStrongNamedParentConfigDirectoryInfo}",
                        oldUserSettingsDir.FullName,
                        strongNamedParentConfigDirectory.FullName);
                    FilesExtensions.DirectoryCopy(
                        oldUserSettingsDir.FullName,
                        strongNamedParentConfigDirectory.FullName,
                        true,
                        true);

                    // The source is deleted only after its copy returns. If the copy throws, this
                    // delete is skipped and the catch ends the loop.
                    Directory.Delete(oldUserSettingsDir.FullName, true);

                    _log.InfoFormat("Deleted {oldUserSettingsDir}", oldUserSettingsDir.FullName);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed. Folders handled before the failure stay moved,
                // and the rest stay where they were.
                _log.Error($"Prepare for migration method failed: {e}");
            }
        }

        /// <summary>
        /// This method has no catch, so a failed delete reaches the caller and leaves later
        /// siblings in place. Nothing happens when the parent folder is missing.
        /// </summary>
        public static void RemoveOlderVersionConfigs()
        {
            var currentVersionFolder = GetCurrentConfigDirectory();
            var parent = currentVersionFolder?.Parent;

            if (parent == null || !parent.Exists)
            {
                return;
            }

            var foldersToDelete = parent.GetDirectories().Where(d => d.FullName != currentVersionFolder.FullName);

            foreach (var folder in foldersToDelete)
            {
                Directory.Delete(folder.FullName, true);

                _log.InfoFormat("Deleted {path} after migration", folder.FullName);
            }
        }

        /// <summary>
        /// For PerUserRoamingAndLocal, ConfigurationManager gives the running exe's user.config
        /// path. Its folder is the version folder, and that folder's parent holds all versions.
        /// </summary>
        private static DirectoryInfo GetCurrentConfigDirectory()
        {
            return new FileInfo(ConfigurationManager
                    .OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath)
                .Directory;
        }
    }
}
