/*
 * Contract with two async reports; only the not-running report carries a requested-at time.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Resiliency.PopupReason;

public interface IServicePopupAnalytics
{
    Task ReportServiceNotRunningShown(DateTimeOffset requestedAt);

    Task ReportPendingRestartShown();
}
