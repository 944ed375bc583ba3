/*
 * Caliburn screen that lists the available languages for a picker and applies the user's choice.
 * On activation it reloads the languages from the localization manager, then selects the entry
 * matching the current language. Setting SelectedLanguage asks the localization manager to switch
 * languages and then raises the change notification. Loading must come before selection, or no
 * entry can match.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Localization;

namespace LorbeRel.Application.ViewModels.LanguageControl;

public class LanguageButtonViewModel : Screen
{
    private readonly ITranslationProvider _translationProvider;
    private readonly ILocalizationManager _localizationManager;
    private readonly ILogger<LanguageButtonViewModel> _logger;
    private LanguageEnumListEntry? _selectedLanguage;

    public LanguageButtonViewModel(
        ITranslationProvider translationProvider,
        ILocalizationManager localizationManager,
        ILogger<LanguageButtonViewModel> logger)
    {
        _translationProvider = translationProvider;
        _localizationManager = localizationManager;
        _logger = logger;

        Languages = [];
    }

    public BindableCollection<LanguageEnumListEntry> Languages { get; }

    public LanguageEnumListEntry? SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // Reassigning the same entry returns early, so the language is not set again and no
            // notification is raised.
            if (Equals(_selectedLanguage, value))
            {
                return;
            }

            _selectedLanguage = value;
            // The language switch is started before the binding is notified.
            OnSelectedLanguageChanged();
            NotifyOfPropertyChange(nameof(SelectedLanguage));
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await FillLanguages();

        var currentLanguage = await _localizationManager.GetCurrentLanguage();
        // The selection is null when no loaded entry matches the current language. Because the
        // field starts null, the first activation still goes through the setter and calls
        // SetLanguage with the language already in use.
        SelectedLanguage = Languages
            .FirstOrDefault(l => l.LocalizationLanguage == currentLanguage);

        await base.OnActivateAsync(cancellationToken);
    }

    private async Task FillLanguages()
    {
        var availableLanguages = await _localizationManager.GetAvailableLanguages();
        Languages.Update(availableLanguages
            .Select(l => new LanguageEnumListEntry(l, _translationProvider)));
    }

    private void OnSelectedLanguageChanged()
    {
        if (SelectedLanguage != null)
        {
            // The returned task is not awaited; it is handed to SafeIgnore with the logger, so the
            // setter returns without waiting for the switch.
            _localizationManager.SetLanguage(SelectedLanguage.LocalizationLanguage).SafeIgnore(_logger);
        }
    }
}
