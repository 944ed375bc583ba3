namespace Liberation.PacketDivert.Models
{
    /// <summary>
    /// Native is 0, so an unset AppType value reads as Native. Native apps are matched by path
    /// only; the other kinds by path plus command line.
    /// </summary>
    public enum AppType
    {
        Native = 0,
        BackgroundService,
        DenyVerifySignature
    }

    public class AppInfo
    {
        public AppInfo(string path, string name, string startupArgs, AppType appType)
        {
            Path = path;
            StartupArgs = startupArgs;
            AppType = appType;
            Name = name;
        }

        public string Path { get; }
        public string StartupArgs { get; }
        public AppType AppType { get; }
        public string Name { get; }
    }
}
