/*
 * Builds the list of selectable app themes from every AppTheme value and keeps the selection in
 * step with the theme manager. The list is rebuilt once at construction and again on each language
 * change, so the entries are recreated with the current translation provider state. Each rebuild
 * re-selects the entry matching the manager's current theme. Setting any non-null selection
 * applies that theme through the manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Core.ViewModels.Settings;

public class AppThemeViewModel : Screen
{
    private readonly IThemeManager _themeManager;
    private readonly ITranslationProvider _translationProvider;
    private ThemeListEntry? _selectedTheme;
    private ObservableCollection<ThemeListEntry>? _themes;

    public AppThemeViewModel(IThemeManager themeManager, ITranslationProvider translationProvider)
    {
        _themeManager = themeManager;
        _translationProvider = translationProvider;

        UpdateThemes();

        _translationProvider.ExecuteOnLanguageChanged(UpdateThemes);
    }

    public void UpdateThemes()
    {
        Themes = new ObservableCollection<ThemeListEntry>(
            Enum.GetValues(typeof(AppTheme)).Cast<AppTheme>()
                .Select(l => new ThemeListEntry(_translationProvider, l)).ToList());

        var currentTheme = _themeManager.GetCurrentTheme();
        // FirstOrDefault yields null when no entry matches the current theme; the setter ignores
        // null, so the field keeps its previous entry from the old list.
        SelectedTheme = Themes.FirstOrDefault(l => l.Theme.Equals(currentTheme));
    }

    public ObservableCollection<ThemeListEntry>? Themes
    {
        get => _themes;
        set => Set(ref _themes, value);
    }

    public ThemeListEntry? SelectedTheme
    {
        get => _selectedTheme;
        set
        {
            if (value == null)
            {
                return;
            }

            Set(ref _selectedTheme, value);
            // This runs on every non-null assignment, including the re-selection in UpdateThemes,
            // so each rebuild calls SetTheme again with the theme already current.
            _themeManager.SetTheme(value.Theme);
        }
    }
}
