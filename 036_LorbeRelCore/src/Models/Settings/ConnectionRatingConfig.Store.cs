/*
 * Saves when a rating form was shown and a disconnect counter, alongside the bound
 * ConnectionRatingConfig snapshot. The registration binds the "ConnectionRating" section and
 * builds the singleton store over an ISettings created with key "local" and a "ConnectionRating"
 * prefix.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

internal class ConnectionRatingConfigStore : IConnectionRatingConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<ConnectionRatingConfig> _cached;

    public ConnectionRatingConfigStore(ISettings settings, IOptionsMonitor<ConnectionRatingConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public ConnectionRatingConfig Cached => _cached.CurrentValue;

    /// <summary>
    /// The nullable type lets the entry hold no timestamp, which callers must handle before using
    /// the value.
    /// </summary>
    public Task<DateTimeOffset?> GetFormShown() => _settings.Get<DateTimeOffset?>("FormShown");

    public Task SetFormShown(DateTimeOffset? value) => _settings.Write("FormShown", value);

    /// <summary>
    /// No increment method exists, so a count update is a read followed by a separate write. For
    /// example, a caller reads 4 and then writes 5.
    /// </summary>
    public Task<int> GetDisconnectCount() => _settings.Get<int>("DisconnectCount");

    public Task SetDisconnectCount(int value) => _settings.Write("DisconnectCount", value);
}

public static class ConnectionRatingConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForConnectionRatingConfig(this IServiceCollection services)
    {
        services.AddOptions<ConnectionRatingConfig>().BindConfiguration("ConnectionRating");
        return services.AddSingleton<IConnectionRatingConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"local", new SettingsPrefix("ConnectionRating"));
            return ActivatorUtilities.CreateInstance<ConnectionRatingConfigStore>(provider, settings);
        });
    }
}
