/*
 * Registers Wi-Fi security options bound to the "WifiSec" section, along with a singleton store.
 * The store's settings use the "local" key and a "WifiSec" prefix, and the other constructor
 * arguments come from the provider.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

public static class WifiSecConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForWifiSecConfig(this IServiceCollection services)
    {
        services.AddOptions<WifiSecConfig>()
            .BindConfiguration("WifiSec");
        services.AddSingleton<IWifiSecConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>();
            var wifiSecSettings = settings.Create((SettingsKey)"local", new SettingsPrefix("WifiSec"));
            return ActivatorUtilities.CreateInstance<WifiSecConfigStore>(provider, wifiSecSettings);
        });

        return services;
    }
}
