/*
 * Describes one split tunneling application; all of its values are set only through the
 * constructor.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.ServiceProxy.Settings
{
    public class SplitTunnelingApplicationProxy
    {
        /// <summary>
        /// Values are stored as given, with no null or format checks, so a null or empty path
        /// passes straight through.
        /// </summary>
        public SplitTunnelingApplicationProxy(
            string path,
            string name,
            string displayName,
            string startupArgs,
            string iconPath,
            AppType appType)
        {
            Path = path;
            Name = name;
            DisplayName = displayName;
            StartupArgs = startupArgs;
            IconPath = iconPath;
            AppType = appType;
        }

        public string Path { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public string StartupArgs { get; private set; }
        public string IconPath { get; private set; }
        public AppType AppType { get; private set; }
    }
}
