/*
 * Backs the language picker in general settings. On activation it asks the localization manager
 * for the available languages, wraps each one in a list entry, and then selects the entry that
 * matches the current language. Setting SelectedLanguage to a different non-null entry applies
 * that language through the localization manager. When the change passes the UI click check, it
 * also writes a user journey log event and a dropdown analytics event. The list must be filled
 * before the selection is looked up, because the lookup searches Languages.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Localization;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class AppLanguageViewModel : Screen
{
    /// <summary>
    /// Analytics value sent for English; every other language is reported by its lowercased enum
    /// name instead.
    /// </summary>
    private const string EnglishAnalyticsValue = "en";

    private readonly ITranslationProvider _translationProvider;
    private readonly ILocalizationManager _localizationManager;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<AppLanguageViewModel> _logger;
    private LanguageEnumListEntry? _selectedLanguage;

    public AppLanguageViewModel(
        ITranslationProvider translationProvider,
        ILocalizationManager localizationManager,
        IBridaLiaUiEvents uiEvents,
        ILogger<AppLanguageViewModel> logger)
    {
        _translationProvider = translationProvider;
        _localizationManager = localizationManager;
        _uiEvents = uiEvents;
        _logger = logger;
        Languages = new BindableCollection<LanguageEnumListEntry>();
    }

    public BindableCollection<LanguageEnumListEntry> Languages { get; }

    public LanguageEnumListEntry? SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // Picking the entry that is already selected returns early, so the language is not
            // applied again and no event is sent.
            if (Equals(_selectedLanguage, value))
            {
                return;
            }

            _selectedLanguage = value;
            // Runs before NotifyOfPropertyChange, so SetLanguage has already been started by the
            // time bindings see the new value.
            OnSelectedLanguageChanged();
            NotifyOfPropertyChange();
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Order matters here: SetSelectedLanguage searches Languages, so with an empty list it
        // finds nothing and the selection stays null.
        await FillLanguages();
        await SetSelectedLanguage();
        await base.OnActivateAsync(cancellationToken);
    }

    private static string GetLanguageEvent(LocalizationLanguage localizationLanguage)
    {
        // Languages with no case here fall back to the English event name, and Portuguese is
        // reported under the Brazilian Portuguese event name.
        return localizationLanguage switch
        {
            LocalizationLanguage.English => "LanguageEnglishSelected",
            LocalizationLanguage.German => "LanguageGermanSelected",
            LocalizationLanguage.Spanish => "LanguageSpanishSelected",
            LocalizationLanguage.French => "LanguageFrenchSelected",
            LocalizationLanguage.Italian => "LanguageItalianSelected",
            LocalizationLanguage.Korean => "LanguageKoreanSelected",
            LocalizationLanguage.Japanese => "LanguageJapaneseSelected",
            LocalizationLanguage.Chinese => "LanguageChineseSelected",
            LocalizationLanguage.Taiwanese => "LanguageTaiwaneseSelected",
            LocalizationLanguage.Dutch => "LanguageDutchSelected",
            LocalizationLanguage.Polish => "LanguagePolishSelected",
            LocalizationLanguage.Portuguese => "LanguagePortugueseBrazilianSelected",
            LocalizationLanguage.Swedish => "LanguageSwedishSelected",
            _ => "LanguageEnglishSelected"
        };
    }

    private static string GetLanguageAnalyticsValue(LocalizationLanguage localizationLanguage)
    {
        // Example: German gives "german", Korean gives "korean", and English gives "en".
        return localizationLanguage == LocalizationLanguage.English
        ? EnglishAnalyticsValue
        : localizationLanguage.ToString().ToLowerInvariant();
    }

    private async Task FillLanguages()
    {
        var languages = await _localizationManager.GetAvailableLanguages();
        Languages.Update(languages.Select(l => new LanguageEnumListEntry(l, _translationProvider)));
    }

    /// <summary>
    /// NoInlining keeps this method as its own call frame; its name is what HandleUIEvent passes to
    /// IsUiClick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task SetSelectedLanguage()
    {
        var currentLanguage = await _localizationManager.GetCurrentLanguage();
        // FirstOrDefault yields null when the current language is not in the list, and a null
        // selection applies nothing. When an entry is found and counts as a change, the setter
        // calls SetLanguage with the language that is already current.
        SelectedLanguage = Languages.FirstOrDefault(l => l.LocalizationLanguage == currentLanguage);
    }

    private void HandleUIEvent(LocalizationLanguage localizationLanguage)
    {
        // When IsUiClick, given SetSelectedLanguage's name, returns false, nothing is logged or
        // reported; the caller has already applied the language.
        if (!UserInteractionChecker.IsUiClick(nameof(SetSelectedLanguage)))
        {
            return;
        }

        _logger.LogUserJourneyEvent(GetLanguageEvent(localizationLanguage));
        _uiEvents.ItemClicked(
            "general_settings",
            "language",
            global::FendaTo.Core.Enums.UIItemType.Dropdown,
            GetLanguageAnalyticsValue(localizationLanguage));
    }

    private void OnSelectedLanguageChanged()
    {
        if (SelectedLanguage != null)
        {
            // The task from SetLanguage is not awaited but handed to SafeIgnore with the logger,
            // so the setter returns without waiting for the switch.
            _localizationManager.SetLanguage(SelectedLanguage.LocalizationLanguage).SafeIgnore(_logger);
            HandleUIEvent(SelectedLanguage.LocalizationLanguage);
        }
    }
}
