/*
 * Keeps the app's UI culture and the saved language setting in step. The constructor applies the
 * default culture at once. SetLanguage applies a culture to both the Translations resource class
 * and the singleton translation manager, then saves it. The two sync methods take a requested
 * language, either the saved one or the device's, and fall back to Default when the repository
 * does not list it as available. A save writes and publishes notifications only when the stored
 * culture code differs.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Notifications.Localization;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using LorbeRel.Core.Extensions;
using CommonEnumExtensions = LorbeRel.Core.Extensions.CommonEnumExtensions;

namespace LorbeRel.Application.UIServices.Localization;

public class LocalizationManager : ILocalizationManager
{
    private static readonly CultureInfo _defaultCultureInfo =
        new(CommonEnumExtensions.GetDescription(LocalizationLanguage.Default));

    private readonly IEventFacade _eventFacade;
    private readonly ILanguageRepository _languageRepository;
    private readonly ILogger<LocalizationManager> _logger;
    private readonly IUserDeviceSettingsProvider _deviceSettingsProvider;
    private readonly ISettings _settings;

    public LocalizationManager(
        ISettings settings,
        ILanguageRepository languageRepository,
        IEventFacade eventFacade,
        IUserDeviceSettingsProvider deviceSettingsProvider,
        ILogger<LocalizationManager> logger)
    {
        // The settings are created with key "local" and prefix "App", and the language is stored
        // in them under "LocalizationCulture".
        _settings = settings.Create((SettingsKey)"local", new SettingsPrefix("App"));
        _languageRepository = languageRepository;
        _eventFacade = eventFacade;
        _deviceSettingsProvider = deviceSettingsProvider;
        _logger = logger;
        ApplyCulture(_defaultCultureInfo);
    }

    public async Task SetLanguage(LocalizationLanguage language)
    {
        // The culture is applied before saving, so the UI switches even when the stored value is
        // unchanged and SaveCulture returns early.
        ApplyCulture(new CultureInfo(language.GetDescription()));
        await SaveCulture(language);
    }

    public async Task<LocalizationLanguage> GetCurrentLanguage()
    {
        // Null means no language was ever saved and maps to Default; otherwise the stored code is
        // matched to the enum member whose Description attribute carries it.
        var loadedLanguageCode = await _settings.Get<string>("LocalizationCulture");
        return loadedLanguageCode == null
            ? LocalizationLanguage.Default
            : loadedLanguageCode.GetEnumValueByDescription<LocalizationLanguage, DescriptionAttribute>();
    }

    public Task<LocalizationLanguage[]> GetAvailableLanguages()
    {
        return _languageRepository.GetAvailableLanguagesAsync();
    }

    public async Task SynchronizeSavedLanguageWithAvailableLanguages()
    {
        var userSavedLanguage = await GetCurrentLanguage();
        await SetAvailableLanguage(userSavedLanguage);
    }

    public async Task SyncAppToUserDeviceLanguage()
    {
        var userDeviceLanguage = _deviceSettingsProvider.GetUserDeviceLanguage();
        _logger.LogInformation("Device language: {deviceLanguage}", userDeviceLanguage);

        // The device language string is matched against the enum's Description attributes, then
        // checked against the available list the same way a saved language is.
        var deviceLanguage = userDeviceLanguage.GetEnumValueByDescription<LocalizationLanguage, DescriptionAttribute>();
        await SetAvailableLanguage(deviceLanguage);
    }

    private async Task SetAvailableLanguage(LocalizationLanguage requestedLanguage)
    {
        var availableLanguages = await GetAvailableLanguages().ConfigureAwait(false);
        // Example: if the requested language is not in the array the repository returns, Default
        // is applied and saved instead.
        var chosenLanguage = availableLanguages.Contains(requestedLanguage)
            ? requestedLanguage
            : LocalizationLanguage.Default;

        await SetLanguage(chosenLanguage);
    }

    private async Task SaveCulture(LocalizationLanguage language)
    {
        var localizationCulture = language.GetDescription();
        var savedLanguageCode = await _settings.Get<string>("LocalizationCulture");

        // The comparison ignores case, so a stored value that differs only in letter case counts
        // as already saved, and nothing is written or published.
        if (savedLanguageCode?.EqualsIgnoringCase(localizationCulture) is true)
        {
            return;
        }

        await _settings.Write("LocalizationCulture", localizationCulture);

        _eventFacade.PublishAndForget(new NotificationCenterResubscribed());

        // LanguageCode is the two-letter ISO name of the saved culture, for example "fr" for a
        // culture "fr-FR".
        _eventFacade.PublishAndForget(new LocalizationLanguageChanged
        {
            LocalizationCulture = localizationCulture,
            LanguageCode = new CultureInfo(localizationCulture).TwoLetterISOLanguageName
        });
    }

    private static void ApplyCulture(CultureInfo culture)
    {
        Translations.Culture = culture;
        TranslationManagerProvider.GetSingletonManager().CurrentLanguage = culture;
    }
}
