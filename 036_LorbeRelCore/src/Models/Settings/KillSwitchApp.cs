/*
 * Describes an app on the kill switch list; every field except AppType must be set at
 * construction. FromAppInfo and ToAppInfo copy the same six fields between this class and AppInfo,
 * the form the legacy settings path stores.
 */
namespace LorbeRel.Core.Models.Settings;

public class KillSwitchApp
{
    public required string Name { get; set; }

    public required string DisplayName { get; set; }

    public required string Path { get; set; }

    public required string StartupArgs { get; set; }

    public required string IconPath { get; set; }

    public AppType AppType { get; set; }

    public static KillSwitchApp FromAppInfo(AppInfo appInfo)
    {
        return new KillSwitchApp
        {
            Name = appInfo.Name,
            DisplayName = appInfo.DisplayName,
            Path = appInfo.Path,
            StartupArgs = appInfo.StartupArgs,
            IconPath = appInfo.IconPath,
            AppType = appInfo.AppType
        };
    }

    public AppInfo ToAppInfo()
    {
        return new AppInfo(Name, DisplayName, Path, StartupArgs, IconPath, AppType);
    }
}
