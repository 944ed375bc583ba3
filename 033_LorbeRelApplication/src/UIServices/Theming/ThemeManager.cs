/*
 * Holds the user's app theme preference, resolves it to a concrete light or dark theme, and pushes
 * that theme to the controls and to event subscribers. The preference lives in the settings store.
 * System is resolved by reading the OS setting through the preference provider. The startup hooks
 * apply the theme before the root view shows and publish it after startup. SetTheme saves a new
 * preference, and an OS preference-change event re-applies the theme while the preference is
 * System.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Enums;
using LorbeRel.Core.Models.Settings;
using Melranex.UI.Controls.Theming;

namespace LorbeRel.Application.UIServices.Theming;

public class ThemeManager : IBeforeDisplayRootView, IAfterStartup, IThemeManager, IDisposable
{
    private readonly IThemeControllerAdapter _adapter;
    private readonly IEventFacade _eventFacade;
    private readonly IThemePreferenceProvider _themePreferenceProvider;
    private readonly IDispatcher _dispatcher;
    private readonly IAppSettingsStore _options;
    private readonly ILogger<ThemeManager> _logger;

    public ThemeManager(IAppSettingsStore options, ILogger<ThemeManager> logger, IThemeControllerAdapter adapter, IEventFacade eventFacade, IThemePreferenceProvider themePreferenceProvider, IDispatcher dispatcher)
    {
        _options = options;
        _logger = logger;
        _adapter = adapter;
        _eventFacade = eventFacade;
        _themePreferenceProvider = themePreferenceProvider;
        _dispatcher = dispatcher;
        // SystemEvents is static, so this subscription keeps the instance referenced until Dispose
        // removes the handler.
        SystemEvents.UserPreferenceChanged += SystemEventsUserPreferenceChanged;
    }

    public async Task OnAfterStartup()
    {
        await SafeExecutor.Execute(() => _eventFacade.Publish(new ThemeChangedMessage(GetActiveTheme())));
    }

    public Task OnBeforeDisplayRootView()
    {
        return SafeExecutor.Execute(() => _adapter.SetTheme(GetActiveTheme()), _logger);
    }

    public void SetTheme(AppThemePreference theme) =>
        SafeExecutor.Execute(() =>
        {
            _dispatcher.Invoke(() =>
            {
                // Choosing the preference that is already stored does nothing, so there is no
                // repeated save and no duplicate theme message.
                if (GetThemePreference() == theme)
                {
                    return;
                }

                // The preference is saved before UpdateTheme runs, so the published theme matches
                // what GetThemePreference returns afterwards.
                _options.SetCurrentTheme(theme);

                UpdateTheme(theme);
            });
        }, _logger);

    public AppThemePreference GetThemePreference()
    {
        return _options.Cached.CurrentTheme;
    }

    public Theme GetActiveTheme()
    {
        return MapTheme(GetThemePreference());
    }

    /// <summary>
    /// Example: System with apps in light mode gives Light. Any enum value outside the three cases
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private Theme MapTheme(AppThemePreference theme)
    {
        return theme switch
        {
            AppThemePreference.System => GetSystemAppThemeSetting(),
            AppThemePreference.Light => Theme.Light,
            AppThemePreference.Dark => Theme.Dark,
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private void UpdateTheme(AppThemePreference theme)
    {
        var resultingTheme = MapTheme(theme);
        _adapter.SetTheme(resultingTheme);
        _eventFacade.Publish(new ThemeChangedMessage(resultingTheme)).SafeIgnore(_logger);
    }

    private void SystemEventsUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
    {
        SafeExecutor.Execute(() =>
        {
            _dispatcher.Invoke(() =>
            {
                var themePreference = _options.Cached.CurrentTheme;
                // Re-evaluates only on a General-category change, and only while the preference
                // follows the system; an explicit Light or Dark choice is left alone.
                if (themePreference == AppThemePreference.System &&
                    e.Category == UserPreferenceCategory.General)
                {
                    UpdateTheme(themePreference);
                }
            });
        });
    }

    private Theme GetSystemAppThemeSetting()
    {
        return _themePreferenceProvider.ShouldAppsUseLightMode() ? Theme.Light : Theme.Dark;
    }

    public void Dispose()
    {
        SystemEvents.UserPreferenceChanged -= SystemEventsUserPreferenceChanged;
    }
}
