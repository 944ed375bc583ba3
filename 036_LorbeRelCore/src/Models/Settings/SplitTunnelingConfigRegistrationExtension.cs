/*
 * Registers the split tunneling options and their store with dependency injection. The options
 * bind to the "SplitTunneling" configuration section. The store is a singleton built from settings
 * created under the "service" key with a "SplitTunneling" prefix. ActivatorUtilities fills the
 * store's other constructor arguments from the provider, so those must be registered.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

public static class SplitTunnelingConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForSplitTunnelingConfig(this IServiceCollection services)
    {
        services.AddOptions<SplitTunnelingConfig>()
            .BindConfiguration("SplitTunneling");
        services.AddSingleton<ISplitTunnelingConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>();
            var splitTunnelingSettings =
                settings.Create((SettingsKey)"service", new SettingsPrefix("SplitTunneling"));
            return ActivatorUtilities.CreateInstance<SplitTunnelingConfigStore>(provider, splitTunnelingSettings);
        });

        return services;
    }
}
