using System;
using System.ServiceProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

/// <summary>
/// A single point-in-time reading of the main service and the updater service.
///
/// <para>
/// Every field is nullable: a <see langword="null"/> field means the value could not be
/// read, distinct from the value being <see langword="false"/>.
/// </para>
/// </summary>
internal sealed record ServiceStateSnapshot(
    bool? ServiceInstalled,
    ServiceControllerStatus? ScmStatus,
    ServiceStartMode? StartType,
    bool? PidAlive,
    bool? ServiceStateReady,
    string? VpnLifetimeRaw,
    string? ServiceVersionRaw,
    bool? AllowBackgroundProcesses,
    bool? SilentStartAvailable,
    bool? AppElevated,
    bool? ServiceIsRestarting,
    ServiceStatus? LastServiceStatus,
    bool? RestartCheckEnabled,
    Version? AppVersion,
    bool? AppStartedAfterUpdate,
    DateTimeOffset? ProcessStartTime,
    int? OsUptimeMinutes,
    bool? UpdaterInstalled,
    ServiceControllerStatus? UpdaterScmStatus,
    ServiceStartMode? UpdaterStartType,
    bool? TpInstalled,
    ServiceControllerStatus? TpScmStatus);
