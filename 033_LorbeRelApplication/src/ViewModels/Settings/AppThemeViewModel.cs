/*
 * Backs the theme picker. It fills Themes with one translated entry per AppThemePreference value
 * and selects the entry matching the theme manager's current preference. It rebuilds the list on
 * activation and on every language change. Assigning SelectedTheme applies that theme. A journey
 * event is sent only when UserInteractionChecker reports a UI click. The language-change
 * subscription made on activation is removed in Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Contracts.Enums;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;

namespace LorbeRel.Application.ViewModels.Settings;

public class AppThemeViewModel : Screen, IDisposable
{
    private readonly IThemeManager _themeManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IEventFacade _eventFacade;
    private ThemeListEntry? _selectedTheme;
    public ObservableCollection<ThemeListEntry> Themes { get; } = new();

    public AppThemeViewModel(IThemeManager themeManager, ITranslationProvider translationProvider, IEventFacade eventFacade)
    {
        _themeManager = themeManager;
        _translationProvider = translationProvider;
        _eventFacade = eventFacade;
        PropertyChanged += OnPropertyChanged;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The list is filled once directly so it shows before any language change happens. The
        // same method is then registered so the labels are rebuilt in the new language.
        UpdateThemeValue(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateThemeValue);
        base.OnActivateAsync(cancellationToken);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Inlining is turned off for this method. Its name is what FireUserJourneyEvent passes to
    /// UserInteractionChecker.IsUiClick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateThemeValue(object o, EventArgs e)
    {
        // The entries are rebuilt on each call rather than relabelled, so each new ThemeListEntry
        // is built with the current translations.
        Themes.Update(Enum.GetValues<AppThemePreference>()
            .Cast<AppThemePreference>()
            .Select(l => new ThemeListEntry(_translationProvider, l))
            .ToList());
        var currentTheme = _themeManager.GetThemePreference();
        // If no entry matches the stored preference, SelectedTheme becomes null. The
        // PropertyChanged handler then skips null, so no theme is applied.
        SelectedTheme = Themes
            .FirstOrDefault(l => l.Theme.Equals(currentTheme));
    }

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
            NotifyOfPropertyChange(nameof(SelectedTheme));
        }
    }

    private void FireUserJourneyEvent(AppThemePreference theme)
    {
        if (!UserInteractionChecker.IsUiClick(nameof(UpdateThemeValue)))
        {
            return;
        }

        // Any preference other than Light is reported as a dark selection.
        if (theme == AppThemePreference.Light)
        {
            _eventFacade.PublishAndForget(new AppThemeLightSelected());
        }
        else
        {
            _eventFacade.PublishAndForget(new AppThemeDarkSelected());
        }
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // This runs for every change of SelectedTheme, including the one made by UpdateThemeValue.
        // So the theme is reapplied whenever the selection object changes, while the journey event
        // is still filtered by IsUiClick.
        if (e.PropertyName == nameof(SelectedTheme) && SelectedTheme is not null)
        {
            _themeManager.SetTheme(SelectedTheme.Theme);
            FireUserJourneyEvent(SelectedTheme.Theme);
        }
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(UpdateThemeValue);
    }
}
