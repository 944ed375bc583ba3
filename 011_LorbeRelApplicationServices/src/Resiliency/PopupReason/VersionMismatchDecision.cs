/*
 * Pairs the service usage blockers with the service version, which may be null.
 */
using LorbeRel.Application.Services.Resiliency.VersionCheck;
using System;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

public sealed record VersionMismatchDecision(
    ServiceUsageBlockers Blockers,
    Version? ServiceVersion);
