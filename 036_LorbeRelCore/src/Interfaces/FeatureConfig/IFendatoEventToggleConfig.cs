/*
 * Provides async, cancellable switches that tell whether each category of analytics events is
 * enabled, with one method per category such as app, login, connect, settings, Meshnet and uptime
 * events.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IFendatoEventToggleConfig
{
    /// <summary>
    /// Every method defaults its token, so callers may leave it out.
    /// </summary>
    Task<bool> AppEventsEnabled(CancellationToken ct = default);

    Task<bool> LoginEventsEnabled(CancellationToken ct = default);

    Task<bool> LogoutEventsEnabled(CancellationToken ct = default);

    Task<bool> SignUpEventsEnabled(CancellationToken ct = default);

    Task<bool> ConnectEventsEnabled(CancellationToken ct = default);

    Task<bool> ApiCallsEventsEnabled(CancellationToken ct = default);

    Task<bool> SettingsEventsEnabled(CancellationToken ct = default);

    Task<bool> DeprecationEventsEnabled(CancellationToken ct = default);

    Task<bool> MaintenanceEventsEnabled(CancellationToken ct = default);

    Task<bool> ServiceFailureEventsEnabled(CancellationToken ct = default);

    Task<bool> ServerSpeedRatingEventsEnabled(CancellationToken ct = default);

    /// <summary>
    /// Unlike the other members, this one gates crash reporting rather than an event category.
    /// </summary>
    Task<bool> IsMooseCrashReportingEnabled(CancellationToken ct = default);

    Task<bool> MeshnetEventsEnabled(CancellationToken ct = default);

    Task<bool> NotificationCenterEventsEnabled(CancellationToken ct = default);

    Task<bool> TroubleshooterEventsEnabled(CancellationToken ct = default);

    Task<bool> UptimeEventsEnabled(CancellationToken ct = default);
}
