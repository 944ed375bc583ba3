/*
 * Exposes one boolean toggle per event category, such as login, connect, meshnet or uptime events,
 * read from the injected feature configuration through the inherited IsEnabled helper. Each method
 * passes its own key and the caller's token, then awaits the answer as is. The literal default
 * handed over is true for all sixteen toggles.
 */
using System.Threading;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System.Threading.Tasks;
namespace LorbeRel.FeatureConfig.Configs;

/// <summary>
/// Beyond the toggles, the class adds only a constructor, which passes the configuration object
/// straight to the base constructor.
/// </summary>
public class FendatoEventToggleConfig : FeatureConfigBase, IFendatoEventToggleConfig
{
    public FendatoEventToggleConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
    }

    /// <summary>
    /// The key matches the method name exactly, here and in every method below except
    /// IsMooseCrashReportingEnabled.
    /// </summary>
    public async Task<bool> AppEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("AppEventsEnabled", ct, true);
    }

    public async Task<bool> LoginEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("LoginEventsEnabled", ct, true);
    }

    public async Task<bool> LogoutEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("LogoutEventsEnabled", ct, true);
    }

    public async Task<bool> SignUpEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("SignUpEventsEnabled", ct, true);
    }

    public async Task<bool> ConnectEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("ConnectEventsEnabled", ct, true);
    }

    public async Task<bool> ApiCallsEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("ApiCallsEventsEnabled", ct, true);
    }

    public async Task<bool> SettingsEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("SettingsEventsEnabled", ct, true);
    }

    public async Task<bool> DeprecationEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("DeprecationEventsEnabled", ct, true);
    }

    public async Task<bool> MaintenanceEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("MaintenanceEventsEnabled", ct, true);
    }

    public async Task<bool> ServiceFailureEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("ServiceFailureEventsEnabled", ct, true);
    }

    public async Task<bool> ServerSpeedRatingEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("ServerSpeedRatingEventsEnabled", ct, true);
    }

    /// <summary>
    /// The key drops the leading "Is" of the method name. If the method is renamed, the key string
    /// must stay as it is unless the stored configuration changes as well.
    /// </summary>
    public async Task<bool> IsMooseCrashReportingEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("MooseCrashReportingEnabled", ct, true);
    }

    public async Task<bool> MeshnetEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("MeshnetEventsEnabled", ct, true);
    }

    public async Task<bool> NotificationCenterEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("NotificationCenterEventsEnabled", ct, true);
    }

    public async Task<bool> TroubleshooterEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("TroubleshooterEventsEnabled", ct, true);
    }

    /// <summary>
    /// A new category follows the same shape: an interface member, a distinct key and a true
    /// default to match the others.
    /// </summary>
    public async Task<bool> UptimeEventsEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("UptimeEventsEnabled", ct, true);
    }
}
