namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// Change in settings
/// </summary>
/// <param name="UserName">User to whom setting will be changed</param>
/// <param name="Key">Setting name</param>
/// <param name="Value">New Value</param>
public record SettingsChanged(string UserName, string Key, string Value);
