/*
 * Runs just before the root view is shown and, only when the app settings report a first run, sets
 * the app's language from the device language. The call path is OnBeforeDisplayRootView, then
 * Consolidate, then ChangeAppLanguageBySystemLanguage; on later runs nothing happens.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Extensions;
using CommonEnumExtensions = LorbeRel.Core.Extensions.CommonEnumExtensions;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public class OldOnboardingLanguageSettingsConsolidator : IBeforeDisplayRootView
{
    private readonly ILocalizationManager _localizationManager;
    private readonly IUserDeviceSettingsProvider _deviceSettingsProvider;
    private readonly IOptionsSnapshot<AppSettings> _options;
    private readonly ILogger<OldOnboardingLanguageSettingsConsolidator> _logger;

    public OldOnboardingLanguageSettingsConsolidator(
        ILocalizationManager localizationManager,
        IUserDeviceSettingsProvider deviceSettingsProvider,
        IOptionsSnapshot<AppSettings> options,
        ILogger<OldOnboardingLanguageSettingsConsolidator> logger)
    {
        _localizationManager = localizationManager;
        _deviceSettingsProvider = deviceSettingsProvider;
        _options = options;
        _logger = logger;
    }

    /// <summary>
    /// Reads the device language string and maps it to the LocalizationLanguage member whose
    /// Description attribute matches it. It applies that language, then awaits synchronization of
    /// the saved language with the available ones; the synchronization runs only after the new
    /// language is set.
    /// </summary>
    private async Task ChangeAppLanguageBySystemLanguage()
    {
        var defaultUILanguage = _deviceSettingsProvider.GetUserDeviceLanguage();
        _logger.LogInformation("Default UI language: {UILanguage}", defaultUILanguage);
        var localizationLanguage =
            CommonEnumExtensions.GetEnumValueByDescription<LocalizationLanguage, DescriptionAttribute>(defaultUILanguage);
        _localizationManager.SetLanguage(localizationLanguage);
        await _localizationManager.SynchronizeSavedLanguageWithAvailableLanguages();
    }

    private async Task Consolidate()
    {
        // The options snapshot is read when this runs, so the first-run flag reflects settings as
        // bound for the current scope.
        if (_options.Value.WasAppFirstRun)
        {
            await ChangeAppLanguageBySystemLanguage();
        }
    }

    public async Task OnBeforeDisplayRootView()
    {
        await Consolidate();
    }
}
