/*
 * Immutable description of a launchable app, fixed in the constructor, with value equality over
 * path, icon path, type and, for non-Native apps, startup arguments. Name and DisplayName take no
 * part in equality.
 */
using System;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Settings;

public class AppInfo : IEquatable<AppInfo>
{
    public AppInfo(string name, string displayName, string path, string startupArgs, string iconPath, AppType appType)
    {
        Name = name;
        DisplayName = displayName;
        Path = path;
        StartupArgs = startupArgs;
        AppType = appType;
        // A blank or whitespace icon path falls back to the app path, so Equals still has an icon
        // path to compare when none was given.
        IconPath = string.IsNullOrWhiteSpace(iconPath) ? path : iconPath;
    }

    public string Name { get; }

    public string DisplayName { get; }

    public string Path { get; }

    public string StartupArgs { get; }

    public AppType AppType { get; }
    
    public string IconPath { get; }

    /// <summary>
    /// Paths compare with PathEquals; StartupArgs count only for non-Native apps, so Native
    /// entries differing only in arguments are equal.
    /// </summary>
    public bool Equals(AppInfo other)
        => other != null
        && other.Path.PathEquals(Path)
        && other.IconPath.PathEquals(IconPath)
        && other.AppType == AppType
        && (AppType == AppType.Native || StartupArgs == other.StartupArgs);

    public override bool Equals(object obj)
        => obj is AppInfo appInfo && Equals(appInfo);

    /// <summary>
    /// Only Path feeds the hash, since Equals already requires matching paths; the other compared
    /// fields just split apps that share a bucket.
    /// </summary>
    public override int GetHashCode() => Path.GetPathHashCode();
}
