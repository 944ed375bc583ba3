/*
 * Saves Meshnet user choices and UI state and exposes the bound MeshnetUserConfig snapshot. That
 * state covers an enabled flag, file-sharing options including a downloads folder path, and
 * multi-user, traffic-routing and safety acknowledgements. Unlike the other stores, keys here are
 * colon-separated paths such as "FileSharing:DownloadsLocation", grouping entries under
 * sub-sections. The registration binds the "Meshnet" section and builds the singleton over an
 * ISettings created with key "meshnet" and prefix "Meshnet".
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

internal class MeshnetUserConfigStore : IMeshnetUserConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<MeshnetUserConfig> _cached;

    public MeshnetUserConfigStore(ISettings settings, IOptionsMonitor<MeshnetUserConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public MeshnetUserConfig Cached => _cached.CurrentValue;

    public Task<bool> GetEnabled() => _settings.Get<bool>("Enabled");

    public Task SetEnabled(bool value) => _settings.Write("Enabled", value);

    /// <summary>
    /// Colon is the section separator in Microsoft.Extensions.Configuration paths, so this key
    /// names LearnMoreExpanded inside a Ui sub-section.
    /// </summary>
    public Task<bool> GetLearnMoreExpanded() => _settings.Get<bool>("Ui:LearnMoreExpanded");

    public Task SetLearnMoreExpanded(bool value) => _settings.Write("Ui:LearnMoreExpanded", value);

    public Task<bool> GetWindowsContextMenuEnabled() => _settings.Get<bool>("FileSharing:WindowsContextMenuEnabled");

    public Task SetWindowsContextMenuEnabled(bool value) => _settings.Write("FileSharing:WindowsContextMenuEnabled", value);

    public Task<bool> GetMultiUserTurnOffEnabled() => _settings.Get<bool>("MultiUser:TurnOffEnabled");

    public Task SetMultiUserTurnOffEnabled(bool value) => _settings.Write("MultiUser:TurnOffEnabled", value);

    public Task<bool> GetTrafficRoutingDisclaimerShown() => _settings.Get<bool>("TrafficRouting:DisclaimerShown");

    public Task SetTrafficRoutingDisclaimerShown(bool value) => _settings.Write("TrafficRouting:DisclaimerShown", value);

    /// <summary>
    /// The method name says DownloadsLocationBannerShown but the stored key is
    /// "FileSharing:LocationBannerShown"; the key string, not the method name, decides which entry
    /// is read and written.
    /// </summary>
    public Task<bool> GetDownloadsLocationBannerShown() => _settings.Get<bool>("FileSharing:LocationBannerShown");

    public Task SetDownloadsLocationBannerShown(bool value) => _settings.Write("FileSharing:LocationBannerShown", value);

    /// <summary>
    /// The only non-boolean entry in this store; the path is stored as given, with no checking
    /// here.
    /// </summary>
    public Task<string> GetDownloadsLocation() => _settings.Get<string>("FileSharing:DownloadsLocation");

    public Task SetDownloadsLocation(string value) => _settings.Write("FileSharing:DownloadsLocation", value);

    public Task<bool> GetSafetyBasicsAccepted() => _settings.Get<bool>("Ui:SafetyBasicsAccepted");

    public Task SetSafetyBasicsAccepted(bool value) => _settings.Write("Ui:SafetyBasicsAccepted", value);
}

public static class MeshnetUserConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForMeshnetUserConfig(this IServiceCollection services)
    {
        services.AddOptions<MeshnetUserConfig>().BindConfiguration("Meshnet");
        return services.AddSingleton<IMeshnetUserConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"meshnet", new SettingsPrefix("Meshnet"));
            return ActivatorUtilities.CreateInstance<MeshnetUserConfigStore>(provider, settings);
        });
    }
}
