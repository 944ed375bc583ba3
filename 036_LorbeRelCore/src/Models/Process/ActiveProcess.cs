/*
 * Describes a running application by name, display name, executable path, optional startup
 * arguments, app type and icon path. Name, display name and path are required non-null at
 * construction.
 */
using System;
using System.Diagnostics;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Models.Process;

[DebuggerDisplay("{Name}")]
public class ActiveProcess(
    string name,
    string displayName,
    string exePath,
    string startupArgs,
    AppType appType,
    string iconPath = null)
{
    public string Name { get; } = name ?? throw new ArgumentNullException(nameof(name));

    public string DisplayName { get; } = displayName ?? throw new ArgumentNullException(nameof(displayName));

    public string ExePath { get; } = exePath ?? throw new ArgumentNullException(nameof(exePath));

    /// <summary>
    /// Not null-checked, unlike the three properties above, so it may hold null.
    /// </summary>
    public string? StartupArgs { get; } = startupArgs;

    /// <summary>
    /// A null, empty or whitespace iconPath falls back to the executable path, which then serves as
    /// the icon source.
    /// </summary>
    public string IconPath { get; } = string.IsNullOrWhiteSpace(iconPath) ? exePath : iconPath;

    public AppType AppType { get; } = appType;
}
