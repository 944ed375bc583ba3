/*
 * Saves auto-connect choices, a preferred location query with a fastest-server flag, and a list of
 * trusted Wi-Fi network names, alongside the bound ConnectionPreferencesConfig snapshot. The
 * registration binds the "ConnectionPreferences" section and gives the store an ISettings created
 * with that name as both key and prefix. Each setter writes the whole value under one key, so an
 * array is replaced as a whole rather than edited element by element.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Settings;

internal class ConnectionPreferencesConfigStore : IConnectionPreferencesConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<ConnectionPreferencesConfig> _cached;

    public ConnectionPreferencesConfigStore(ISettings settings, IOptionsMonitor<ConnectionPreferencesConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public ConnectionPreferencesConfig Cached => _cached.CurrentValue;

    /// <summary>
    /// There is no add or remove method, so changing the selection means reading this array,
    /// building a new one and passing it to SetSelectedAutoConnectTypes.
    /// </summary>
    public Task<AutoConnectType[]> GetSelectedAutoConnectTypes() => _settings.Get<AutoConnectType[]>("SelectedAutoConnectTypes");

    public Task SetSelectedAutoConnectTypes(AutoConnectType[] value) => _settings.Write("SelectedAutoConnectTypes", value);

    public Task<VpnServerQuery> GetPreferredLocationQuery() => _settings.Get<VpnServerQuery>("PreferredLocationQuery");

    public Task SetPreferredLocationQuery(VpnServerQuery value) => _settings.Write("PreferredLocationQuery", value);

    /// <summary>
    /// Kept as a separate entry from PreferredLocationQuery, so either can be written without
    /// touching the other.
    /// </summary>
    public Task<bool> GetIsFastestChosenForPreferredLocation() => _settings.Get<bool>("IsFastestChosenForPreferredLocation");

    public Task SetIsFastestChosenForPreferredLocation(bool value) => _settings.Write("IsFastestChosenForPreferredLocation", value);

    public Task<string[]> GetTrustedWifiNetworks() => _settings.Get<string[]>("TrustedWifiNetworks");

    public Task SetTrustedWifiNetworks(string[] value) => _settings.Write("TrustedWifiNetworks", value);
}

public static class ConnectionPreferencesConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForConnectionPreferencesConfig(this IServiceCollection services)
    {
        services.AddOptions<ConnectionPreferencesConfig>().BindConfiguration("ConnectionPreferences");
        return services.AddSingleton<IConnectionPreferencesConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"ConnectionPreferences", new SettingsPrefix("ConnectionPreferences"));
            return ActivatorUtilities.CreateInstance<ConnectionPreferencesConfigStore>(provider, settings);
        });
    }
}
