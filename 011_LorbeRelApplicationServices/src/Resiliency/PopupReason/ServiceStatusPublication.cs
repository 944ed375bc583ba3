/*
 * Carries a service status with its trigger and timestamp, SCM status, PID liveness, raw VPN
 * lifetime text and whether readiness was seen before.
 */
using LorbeRel.Core.Contracts.Models.Resiliency;
using System;
using System.ServiceProcess;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

public sealed record ServiceStatusPublication(
    ServiceStatus Status,
    ServiceStatusTrigger Trigger,
    DateTimeOffset At,
    ServiceControllerStatus? ScmStatus,
    bool? PidAlive,
    string VpnLifetimeRaw,
    bool ServiceSeenReadyBefore);
