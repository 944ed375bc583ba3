/*
 * An immutable description of an application: its name, path, startup arguments and AppType, all
 * set once by the constructor.
 */
namespace Liberation.OS.Processing
{
    public class AppInfo
    {
        public AppInfo(string name, string path, string startupArgs, AppType appType)
        {
            Name = name;
            Path = path;
            StartupArgs = startupArgs;
            AppType = appType;
        }

        public string Name { get; }
        public string Path { get; }
        public string StartupArgs { get; }

        public AppType AppType { get; }
    }
}
