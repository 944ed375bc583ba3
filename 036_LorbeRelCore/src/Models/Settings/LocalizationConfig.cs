/*
 * String constants for the culture setting key, its scope key and scope prefix.
 */
namespace LorbeRel.Core.Models.Settings;
public static class LocalizationConfig
{
    public const string SettingKey = "LocalizationCulture";
    public const string ScopeKey = "local";
    public const string ScopePrefix = "App";
}
