namespace LorbeRel.Core.Localization;

/// <summary>
/// Reads settings of the user's device, such as its display language.
/// </summary>
public interface IUserDeviceSettingsProvider
{
    string GetUserDeviceLanguage();
}
