/*
 * Saves the recent-servers list as one StoredRecent array and exposes the bound
 * RecentServersConfig snapshot. The registration binds the "RecentServers" section and builds the
 * singleton store over an ISettings created with key "local" and prefix "RecentServers".
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Core.Models.Settings;

internal class RecentServersConfigStore : IRecentServersConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<RecentServersConfig> _cached;

    public RecentServersConfigStore(ISettings settings, IOptionsMonitor<RecentServersConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public RecentServersConfig Cached => _cached.CurrentValue;

    /// <summary>
    /// The whole list lives under the single "Recents" entry, so adding or removing one server
    /// means reading the array, building a new one and writing it back with SetRecents.
    /// </summary>
    public Task<StoredRecent[]> GetRecents() => _settings.Get<StoredRecent[]>("Recents");

    public Task SetRecents(StoredRecent[] value) => _settings.Write("Recents", value);
}

public static class RecentServersConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForRecentServersConfig(this IServiceCollection services)
    {
        services.AddOptions<RecentServersConfig>().BindConfiguration("RecentServers");
        return services.AddSingleton<IRecentServersConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"local", new SettingsPrefix("RecentServers"));
            return ActivatorUtilities.CreateInstance<RecentServersConfigStore>(provider, settings);
        });
    }
}
