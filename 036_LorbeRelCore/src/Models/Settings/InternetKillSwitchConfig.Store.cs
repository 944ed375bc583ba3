/*
 * Saves whether the internet kill switch is on and exposes the bound InternetKillSwitchConfig
 * snapshot. Unlike several sibling stores, the registration creates the ISettings with key
 * "service" rather than "local", with prefix "InternetKillSwitch". It binds the options to the
 * section of the same name.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

internal class InternetKillSwitchConfigStore : IInternetKillSwitchConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<InternetKillSwitchConfig> _cached;

    public InternetKillSwitchConfigStore(ISettings settings, IOptionsMonitor<InternetKillSwitchConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public InternetKillSwitchConfig Cached => _cached.CurrentValue;

    public Task<bool> GetIsEnabled() => _settings.Get<bool>("IsEnabled");

    public Task SetIsEnabled(bool value) => _settings.Write("IsEnabled", value);
}

public static class InternetKillSwitchConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForInternetKillSwitchConfig(this IServiceCollection services)
    {
        services.AddOptions<InternetKillSwitchConfig>().BindConfiguration("InternetKillSwitch");
        return services.AddSingleton<IInternetKillSwitchConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"service", new SettingsPrefix("InternetKillSwitch"));
            // ActivatorUtilities uses the explicit settings for the ISettings parameter and
            // resolves the IOptionsMonitor from the provider; the singleton lifetime means this
            // happens once per root provider.
            return ActivatorUtilities.CreateInstance<InternetKillSwitchConfigStore>(provider, settings);
        });
    }
}
