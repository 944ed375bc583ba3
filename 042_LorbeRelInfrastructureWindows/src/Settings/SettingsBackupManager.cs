/*
 * Keeps a copy of the user configuration file beside it, with ".backup" appended to the name, and
 * copies it back over a corrupted config. Save overwrites the backup with the current file, logs
 * any failure and returns a completed task. Restore copies the backup over the given path and asks
 * the provider whether the config is valid now. If the copy fails or the config is still invalid,
 * it deletes both files and returns false.
 */
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Settings;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.Settings
{
    public class SettingsBackupManager : ISettingsBackupManager
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly IFileIO _fileIO;
        private readonly IConfigurationFileProvider _configurationFileProvider;

        private const string BackupFileExtension = "backup";

        public SettingsBackupManager(IFileIO fileIO, IConfigurationFileProvider configurationFileProvider)
        {
            _fileIO = fileIO;
            _configurationFileProvider = configurationFileProvider;
        }

        /// <summary>
        /// Errors are logged, never thrown, and the returned task is already complete.
        /// </summary>
        public Task Save()
        {
            try
            {
                BackupFile();
            }
            catch (Exception e)
            {
                _logger.ErrorException("Could not save user settings backup", e);
            }

            return Task.CompletedTask;
        }

        public bool Restore(string corruptedConfigFilePath)
        {
            var backupConfigFilePath = GetBackupConfigFilePath(corruptedConfigFilePath);
            try
            {
                _fileIO.Copy(backupConfigFilePath, corruptedConfigFilePath, true);
                if (_configurationFileProvider.IsCurrentConfigValid())
                {
                    _logger.Info("User settings restored");
                    return true;
                }
                else
                {
                    _logger.Error("Settings backup file is corrupted too, deleting");
                    // Both files are removed because neither holds a usable config.
                    TryDeleteFile(corruptedConfigFilePath);
                    TryDeleteFile(backupConfigFilePath);
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException("Could not load user settings backup", e);
                TryDeleteFile(corruptedConfigFilePath);
                TryDeleteFile(backupConfigFilePath);
            }

            return false;
        }

        private void BackupFile()
        {
            var configFilepath = _configurationFileProvider.GetUserConfigurationFilePath();
            var backupConfigFilePath = $"{configFilepath}.{BackupFileExtension}";
            _fileIO.Copy(configFilepath, backupConfigFilePath, true);
        }

        /// <summary>
        /// Skips missing files and logs any delete error instead of throwing, so cleanup inside
        /// Restore cannot raise.
        /// </summary>
        private void TryDeleteFile(string filePath)
        {
            try
            {
                if (!_fileIO.Exists(filePath))
                {
                    return;
                }
                _logger.ErrorFormat("Deleting settings file {file}", filePath);
                _fileIO.Delete(filePath);
                _logger.ErrorFormat("Deleted {file}", filePath);
            }
            catch (Exception e)
            {
                _logger.ErrorException("Could not delete file {filePath}", e, filePath);
            }
        }

        /// <summary>
        /// Appends ".backup" to the full path, the same rule BackupFile uses when it writes the
        /// copy.
        /// </summary>
        private static string GetBackupConfigFilePath(string filepath)
        {
            return $"{filepath}.{BackupFileExtension}";
        }
    }
}
