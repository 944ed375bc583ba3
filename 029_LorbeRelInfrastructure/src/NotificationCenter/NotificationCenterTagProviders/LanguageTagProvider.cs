using System.Globalization;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The language topic, "lang-" and the two-letter language of the app's culture (for example
/// "lang-de"), so messages can be sent in the user's language. With no culture saved yet the
/// Windows display language is used.
/// </summary>
public class LanguageTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public LanguageTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var culture = _appSettingsManager.Get().LocalizationCulture;
        string language;
        try
        {
            language = string.IsNullOrWhiteSpace(culture)
                ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
                : CultureInfo.GetCultureInfo(culture).TwoLetterISOLanguageName;
        }
        catch (CultureNotFoundException)
        {
            language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        return Task.FromResult(new[] { "lang-" + language.ToLowerInvariant() });
    }
}
