/*
 * Reads and writes the kill switch settings through an ISettings scoped to the "service" store and
 * the section prefix, and exposes the bound options value as Cached. Registration binds the
 * options to the same section key and builds the store as a singleton on first request.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// The app kill switch (on/off and the apps it closes), in the "service" settings under the
/// KillSwitch prefix, as AppKillSwitchConfig's ConfigDto names them.
/// </summary>
internal class AppKillSwitchConfigStore : IAppKillSwitchConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<AppKillSwitchConfig> _cached;

    public AppKillSwitchConfigStore(ISettings settings, IOptionsMonitor<AppKillSwitchConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    /// <summary>
    /// Returns the bound options value synchronously; the Get methods read the settings store
    /// asynchronously instead.
    /// </summary>
    public AppKillSwitchConfig Cached => _cached.CurrentValue;

    /// <summary>
    /// Keys are string literals, so renaming a property on AppKillSwitchConfig does not move them.
    /// </summary>
    public Task<bool> GetIsEnabled() => _settings.Get<bool>("IsEnabled");

    public Task SetIsEnabled(bool value) => _settings.Write("IsEnabled", value);

    public Task<KillSwitchApp[]> GetApps() => _settings.Get<KillSwitchApp[]>("Apps");

    public Task SetApps(KillSwitchApp[] value) => _settings.Write("Apps", value);
}

public static class AppKillSwitchConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForAppKillSwitchConfig(this IServiceCollection services)
    {
        services.AddOptions<AppKillSwitchConfig>().BindConfiguration(AppKillSwitchConfig.SectionKey);
        return services.AddSingleton<IAppKillSwitchConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"service", new SettingsPrefix(AppKillSwitchConfig.SectionKey));
            // ActivatorUtilities uses the scoped settings for the ISettings parameter and resolves
            // IOptionsMonitor from the container.
            return ActivatorUtilities.CreateInstance<AppKillSwitchConfigStore>(provider, settings);
        });
    }
}
