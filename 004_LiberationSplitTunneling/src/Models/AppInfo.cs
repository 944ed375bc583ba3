/*
 * Immutable description of one application in a split-tunnelling app list: its path, name, startup
 * arguments and kind, all set once by the constructor.
 */
namespace Liberation.SplitTunneling.Models
{
    /// <summary>
    /// Native is explicitly 0, so a default AppType value means Native.
    /// </summary>
    public enum AppType
    {
        Native = 0,
        HostedService,
        AppxPackage,
        Pwa
    }

    public class AppInfo
    {
        public AppInfo(string path, string name, string startupArgs, AppType appType)
        {
            this.Path = path;
            this.StartupArgs = startupArgs;
            AppType = appType;
            Name = name;
        }

        public string Path { get; }
        public string StartupArgs { get; }
        public AppType AppType { get; }
        public string Name { get; }
    }
}
