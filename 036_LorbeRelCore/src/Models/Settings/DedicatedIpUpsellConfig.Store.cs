/*
 * Saves two flags recording whether a dedicated IP upsell banner and an in-app notification were
 * shown, next to the bound DedicatedIpUpsellConfig snapshot. The registration binds the
 * "DedicatedIpUpsell" section and gives the singleton store an ISettings from Create with key
 * "local" and a "DedicatedIpUpsell" prefix. The two flags are separate entries, so setting one
 * leaves the other unchanged.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

internal class DedicatedIpUpsellConfigStore : IDedicatedIpUpsellConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<DedicatedIpUpsellConfig> _cached;

    public DedicatedIpUpsellConfigStore(ISettings settings, IOptionsMonitor<DedicatedIpUpsellConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    /// <summary>
    /// Evaluated on each access through the options monitor, so reloads of the bound section appear
    /// without recreating the singleton.
    /// </summary>
    public DedicatedIpUpsellConfig Cached => _cached.CurrentValue;

    public Task<bool> GetBannerShown() => _settings.Get<bool>("BannerShown");

    public Task SetBannerShown(bool value) => _settings.Write("BannerShown", value);

    public Task<bool> GetInAppNotificationShown() => _settings.Get<bool>("InAppNotificationShown");

    public Task SetInAppNotificationShown(bool value) => _settings.Write("InAppNotificationShown", value);
}

public static class DedicatedIpUpsellConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForDedicatedIpUpsellConfig(this IServiceCollection services)
    {
        services.AddOptions<DedicatedIpUpsellConfig>().BindConfiguration("DedicatedIpUpsell");
        return services.AddSingleton<IDedicatedIpUpsellConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"local", new SettingsPrefix("DedicatedIpUpsell"));
            return ActivatorUtilities.CreateInstance<DedicatedIpUpsellConfigStore>(provider, settings);
        });
    }
}
