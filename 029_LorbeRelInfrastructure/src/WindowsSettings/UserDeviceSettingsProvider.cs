using System.Globalization;
using LorbeRel.Core.Localization;

namespace LorbeRel.Infrastructure.WindowsSettings;

/// <summary>
/// The device's display language as a culture name ("de-DE"), the form LocalizationLanguage's
/// descriptions use. It is the language Windows was set up with, so the app's own culture changes
/// do not alter it.
/// </summary>
public class UserDeviceSettingsProvider : IUserDeviceSettingsProvider
{
    public string GetUserDeviceLanguage() => CultureInfo.InstalledUICulture.Name;
}
