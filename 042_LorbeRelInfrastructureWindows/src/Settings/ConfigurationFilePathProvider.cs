/*
 * Reports the path of the current user's settings file as resolved by the .NET configuration
 * system.
 */
using System.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings
{
    public class ConfigurationFilePathProvider : IConfigurationFilePathProvider
    {
        /// <summary>
        /// PerUserRoamingAndLocal selects the local, non-roaming per-user config file.
        /// </summary>
        public string GetUserConfigurationFilePath() =>
            ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
    }
}
