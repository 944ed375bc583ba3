/*
 * Contract with three void Record methods and a Snapshot method. The Record methods take published
 * statuses with their trigger, app-initiated restarts and version-mismatch decisions, and Snapshot
 * returns a ServicePopupContext.
 */
using LorbeRel.Application.Services.Resiliency.VersionCheck;
using LorbeRel.Core.Contracts.Models.Resiliency;
using System;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

public interface IServicePopupReasonRecorder
{
    void RecordPublished(ServiceStatus status, ServiceStatusTrigger trigger);

    void RecordAppInitiatedRestart();

    void RecordVersionMismatchDecision(ServiceUsageBlockers blockers, Version serviceVersion);

    ServicePopupContext Snapshot();
}
