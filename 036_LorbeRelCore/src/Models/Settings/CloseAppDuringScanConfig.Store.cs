/*
 * Exposes two saved scan-related flags plus a configuration snapshot. The registration binds
 * CloseAppDuringScanConfig to the "CloseAppDuringScan" section. It registers the store as a
 * singleton whose ISettings is made by Create with key "local" and a prefix equal to that section
 * name. Cached reads the options monitor, while each Get/Set pair goes through that ISettings
 * under one fixed key string, so a getter and its setter must keep the same string.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

internal class CloseAppDuringScanConfigStore : ICloseAppDuringScanConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<CloseAppDuringScanConfig> _cached;

    public CloseAppDuringScanConfigStore(ISettings settings, IOptionsMonitor<CloseAppDuringScanConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public CloseAppDuringScanConfig Cached => _cached.CurrentValue;

    public Task<bool> GetDontAskWhenScanActive() => _settings.Get<bool>("DontAskWhenScanActive");

    public Task SetDontAskWhenScanActive(bool value) => _settings.Write("DontAskWhenScanActive", value);

    public Task<bool> GetDontAskWhenVpnAndScanActive() => _settings.Get<bool>("DontAskWhenVpnAndScanActive");

    public Task SetDontAskWhenVpnAndScanActive(bool value) => _settings.Write("DontAskWhenVpnAndScanActive", value);
}

public static class CloseAppDuringScanConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForCloseAppDuringScanConfig(this IServiceCollection services)
    {
        services.AddOptions<CloseAppDuringScanConfig>().BindConfiguration("CloseAppDuringScan");
        return services.AddSingleton<ICloseAppDuringScanConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"local", new SettingsPrefix("CloseAppDuringScan"));
            // ActivatorUtilities takes the explicit settings argument for the ISettings parameter
            // and resolves IOptionsMonitor from the container.
            return ActivatorUtilities.CreateInstance<CloseAppDuringScanConfigStore>(provider, settings);
        });
    }
}
