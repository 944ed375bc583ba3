/*
 * Holds one application entry's name, path, application type and startup arguments, all fixed at
 * construction because every setter is private.
 */
namespace LorbeRel.ServiceProxy.Settings
{
    using LorbeRel.Core.Models.Settings;

    public class KillSwitchApplicationProxy
    {
        /// <summary>
        /// Each argument is stored exactly as given, with no null or format checks.
        /// </summary>
        public KillSwitchApplicationProxy(string name, string path, AppType appType, string startupArgs)
        {
            Name = name;
            Path = path;
            AppType = appType;
            StartupArgs = startupArgs;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public AppType AppType { get; private set; }

        public string StartupArgs { get; private set; }
    }
}
