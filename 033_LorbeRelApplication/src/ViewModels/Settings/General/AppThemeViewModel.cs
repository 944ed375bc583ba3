/*
 * Backs the app theme dropdown. It lists one entry per AppThemePreference value, selects the entry
 * that matches the theme manager's current preference, and applies any newly selected theme
 * through the theme manager. The list is rebuilt whenever the translation provider reports a
 * language change, and Dispose removes that callback. Logging and a dropdown analytics event
 * follow a selection only when the UI click check passes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Contracts.Enums;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.General;

public sealed class AppThemeViewModel : Screen, IDisposable
{
    private readonly IThemeManager _themeManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<AppThemeViewModel> _logger;
    private ThemeListEntry? _selectedTheme;

    public AppThemeViewModel(
        IThemeManager themeManager,
        ITranslationProvider translationProvider,
        IBridaLiaUiEvents uiEvents,
        ILogger<AppThemeViewModel> logger)
    {
        _themeManager = themeManager;
        _translationProvider = translationProvider;
        _uiEvents = uiEvents;
        _logger = logger;
        Themes = new ObservableCollection<ThemeListEntry>();
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Fills the list right away rather than waiting for a language change to trigger the
        // registered callback.
        UpdateThemeValue(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateThemeValue);
        base.OnActivateAsync(cancellationToken);
        return Task.CompletedTask;
    }

    /// <summary>
    /// NoInlining keeps this method as its own call frame; its name is what HandleUIEvent passes to
    /// IsUiClick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateThemeValue(object o, EventArgs e)
    {
        Themes.Update(Enum.GetValues(typeof(AppThemePreference))
            .Cast<AppThemePreference>()
            .Select(l => new ThemeListEntry(_translationProvider, l)).ToList());
        var currentTheme = _themeManager.GetThemePreference();
        // If the setter treats this entry as a change, OnSelectedThemeChanged calls SetTheme with
        // the preference that is already current. A preference missing from the list gives null,
        // and then nothing is applied.
        SelectedTheme = Themes.FirstOrDefault(l => l.Theme.Equals(currentTheme));
    }

    public ObservableCollection<ThemeListEntry> Themes { get; }

    public ThemeListEntry? SelectedTheme
    {
        get => _selectedTheme;
        set
        {
            if (Equals(_selectedTheme, value))
            {
                return;
            }

            _selectedTheme = value;
            OnSelectedThemeChanged();
            NotifyOfPropertyChange();
        }
    }

    private void OnSelectedThemeChanged()
    {
        if (SelectedTheme == null)
        {
            return;
        }

        _themeManager.SetTheme(SelectedTheme.Theme);
        HandleUIEvent(SelectedTheme.Theme);
    }

    private void HandleUIEvent(AppThemePreference theme)
    {
        if (!UserInteractionChecker.IsUiClick(nameof(UpdateThemeValue)))
        {
            return;
        }

        // Light logs the light event and every other preference logs the dark event. The analytics
        // value is the lowercased enum name; for example, Light gives "light".
        _logger.LogUserJourneyEvent(theme == AppThemePreference.Light ? "AppThemeLightSelected" : "AppThemeDarkSelected");
        _uiEvents.ItemClicked(
            "general_settings",
            "appearance",
            global::FendaTo.Core.Enums.UIItemType.Dropdown,
            theme.ToString().ToLowerInvariant());
    }

    public void Dispose()
    {
        // Removes the same delegate that activation registered, so the provider stops rebuilding
        // this list.
        _translationProvider.StopExecutingOnLanguageChanged(UpdateThemeValue);
    }
}
