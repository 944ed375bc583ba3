/*
 * App descriptors used by the kill switch and split tunneling lists: a path-only record with value
 * equality, and an app class with empty-string defaults.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Service.Contracts.Models;

public sealed record WhitelistedApp(string Path);

public class AppInfo
{
    public string Name { get; init; } = string.Empty;
    public string DisplayName { get; init; } = string.Empty;
    public string Path { get; init; } = string.Empty;
    public string StartupArgs { get; init; } = string.Empty;
    public string IconPath { get; init; } = string.Empty;
    public AppType AppType { get; init; }
}
