/*
 * Reads and writes the app's settings through an ISettings scoped to the "local" store and the
 * "App" prefix, and exposes the bound options value as Cached. Each getter and setter pair shares
 * one key, the AppSettings property name. Registration binds the options to "App" and registers
 * the store as a singleton built on first request.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Contracts.Enums;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The app's own settings, in the "local" settings under the App prefix, as AppSettings' ConfigDto
/// names them.
/// </summary>
internal class AppSettingsStore : IAppSettingsStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<AppSettings> _cached;

    public AppSettingsStore(ISettings settings, IOptionsMonitor<AppSettings> options)
    {
        _settings = settings;
        _cached = options;
    }

    /// <summary>
    /// Comes synchronously from the options monitor's current value; the Get methods go to the
    /// settings store instead.
    /// </summary>
    public AppSettings Cached => _cached.CurrentValue;

    /// <summary>
    /// nameof ties each key to its property name, so renaming a property renames the key, and this
    /// store no longer reads values kept under the old name.
    /// </summary>
    public Task<bool> GetStartMinimized() => _settings.Get<bool>(nameof(AppSettings.StartMinimized));

    public Task SetStartMinimized(bool value) => _settings.Write(nameof(AppSettings.StartMinimized), value);

    public Task<bool> GetWasAppFirstRun() => _settings.Get<bool>(nameof(AppSettings.WasAppFirstRun));

    public Task SetWasAppFirstRun(bool value) => _settings.Write(nameof(AppSettings.WasAppFirstRun), value);

    public Task<bool> GetNewUserDisclaimersPending() => _settings.Get<bool>(nameof(AppSettings.NewUserDisclaimersPending));

    public Task SetNewUserDisclaimersPending(bool value) => _settings.Write(nameof(AppSettings.NewUserDisclaimersPending), value);

    public Task<string> GetLocalizationCulture() => _settings.Get<string>(nameof(AppSettings.LocalizationCulture));

    public Task SetLocalizationCulture(string value) => _settings.Write(nameof(AppSettings.LocalizationCulture), value);

    /// <summary>
    /// Stored under its own key, apart from LocalizationCulture, so setting one leaves the other as
    /// it was.
    /// </summary>
    public Task<string> GetLocalizationCultureTwoLetterIso() => _settings.Get<string>(nameof(AppSettings.LocalizationCultureTwoLetterIso));

    public Task SetLocalizationCultureTwoLetterIso(string value) => _settings.Write(nameof(AppSettings.LocalizationCultureTwoLetterIso), value);

    public Task<AppThemePreference> GetCurrentTheme() => _settings.Get<AppThemePreference>(nameof(AppSettings.CurrentTheme));

    public Task SetCurrentTheme(AppThemePreference value) => _settings.Write(nameof(AppSettings.CurrentTheme), value);

    public Task<WindowPlacement> GetWindowPlacement() => _settings.Get<WindowPlacement>(nameof(AppSettings.WindowPlacement));

    public Task SetWindowPlacement(WindowPlacement value) => _settings.Write(nameof(AppSettings.WindowPlacement), value);
}

public static class AppSettingsRegistrationExtension
{
    public static IServiceCollection AddConfigForAppSettings(this IServiceCollection services)
    {
        // The same "App" literal appears in the prefix below; changing one without the other
        // points the bound options and the store at different sections.
        services.AddOptions<AppSettings>().BindConfiguration("App");
        return services.AddSingleton<IAppSettingsStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"local", new SettingsPrefix("App"));
            // ActivatorUtilities fills ISettings with the scoped instance and resolves the options
            // monitor from the container.
            return ActivatorUtilities.CreateInstance<AppSettingsStore>(provider, settings);
        });
    }
}
