/*
 * Saves one flag that controls connection details and exposes the bound ConnectionDetailsConfig
 * snapshot. The extension binds options to the "ConnectionDetails" section. It registers a
 * singleton store over an ISettings created with key "local" and a "ConnectionDetails" prefix. Get
 * and Set address the same "ShowConnectionDetails" entry, so the getter reads the entry the setter
 * writes.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

internal class ConnectionDetailsConfigStore : IConnectionDetailsConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<ConnectionDetailsConfig> _cached;

    public ConnectionDetailsConfigStore(ISettings settings, IOptionsMonitor<ConnectionDetailsConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    /// <summary>
    /// Read on each access rather than captured in the constructor, so configuration reloads that
    /// the monitor sees show up here without recreating the singleton.
    /// </summary>
    public ConnectionDetailsConfig Cached => _cached.CurrentValue;

    public Task<bool> GetShowConnectionDetails() => _settings.Get<bool>("ShowConnectionDetails");

    public Task SetShowConnectionDetails(bool value) => _settings.Write("ShowConnectionDetails", value);
}

public static class ConnectionDetailsConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForConnectionDetailsConfig(this IServiceCollection services)
    {
        services.AddOptions<ConnectionDetailsConfig>().BindConfiguration("ConnectionDetails");
        return services.AddSingleton<IConnectionDetailsConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"local", new SettingsPrefix("ConnectionDetails"));
            return ActivatorUtilities.CreateInstance<ConnectionDetailsConfigStore>(provider, settings);
        });
    }
}
