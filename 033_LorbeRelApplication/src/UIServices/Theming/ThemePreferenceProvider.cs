/*
 * Reports whether the current Windows user prefers light mode for apps, read from a per-user
 * registry personalization value.
 */
using System;
using Liberation.OS.WindowsRegistry;
using IRegistryManager = Liberation.OS.WindowsRegistry.IRegistryManager;

namespace LorbeRel.Application.UIServices.Theming;

public class ThemePreferenceProvider : IThemePreferenceProvider
{
    private readonly IRegistryManager _registryManager;
    private const string AppLightModeKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
    private const string AppLightModeValueName = "AppsUseLightTheme";

    public ThemePreferenceProvider(IRegistryManager registryManager)
    {
        _registryManager = registryManager;
    }

    public bool ShouldAppsUseLightMode()
    {
        var preferenceResult = _registryManager.GetCurrentUserRegistryValue(AppLightModeKeyPath, AppLightModeValueName, null);

        // A missing value counts as light mode. Otherwise Convert.ToBoolean decides, so a numeric
        // 0 means dark and any other number means light.
        return preferenceResult == null || Convert.ToBoolean(preferenceResult);
    }
}
