using System;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Application.Services.Resiliency.VersionCheck;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

/// <summary>
/// Recorded context for explaining why the service looked not-ready, combined at show time
/// with the live <see cref="ServiceStateSnapshot"/>.
/// </summary>
/// <param name="IncidentFailurePublication">The not-ready publication that opened the current incident.</param>
/// <param name="LastPendingRestartPublication">The most recent service restart order.</param>
/// <param name="LastAppInitiatedRestartAt">When the app last restarted the service.</param>
/// <param name="RestartRecovered">Set once a new service process proved ready after the last app-initiated restart.</param>
/// <param name="LastVersionMismatchDecision">The most recent version-mismatch restart decision.</param>
/// <param name="LastKnownServiceVersion">The last known service product version, or <see langword="null"/> when unknown.</param>
public sealed record ServicePopupContext(
    ServiceStatusPublication? IncidentFailurePublication,
    ServiceStatusPublication? LastPendingRestartPublication,
    DateTimeOffset? LastAppInitiatedRestartAt,
    bool RestartRecovered,
    VersionMismatchDecision? LastVersionMismatchDecision,
    string? LastKnownServiceVersion)
{
    /// <summary>
    /// Gets the incident that was open most recently closed — the last time the service was actually not ready — so the
    /// explanation still applies after the service recovered but the reconnect failed for another reason.
    /// </summary>
    public ServiceStatusPublication? LastClosedIncident { get; init; }

    /// <summary>
    /// Gets when <see cref="LastClosedIncident"/> was closed, or <see langword="null"/> when none.
    /// </summary>
    public DateTimeOffset? LastClosedIncidentAt { get; init; }
}
