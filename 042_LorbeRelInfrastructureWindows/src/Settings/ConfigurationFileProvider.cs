/*
 * Reports where the per-user roaming-and-local configuration file lives and whether it currently
 * opens without error, both through ConfigurationManager with one shared user level.
 */
using System;
using System.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings
{
    public class ConfigurationFileProvider : IConfigurationFileProvider
    {
        private const ConfigurationUserLevel ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal;

        public string GetUserConfigurationFilePath()
        {
            return ConfigurationManager
                .OpenExeConfiguration(ConfigurationUserLevel)
                .FilePath;
        }

        public bool IsCurrentConfigValid()
        {
            try
            {
                // The opened configuration is discarded; only whether opening throws matters, and
                // any exception counts as invalid.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
