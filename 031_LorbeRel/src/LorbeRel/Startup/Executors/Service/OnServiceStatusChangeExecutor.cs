/*
 * Connects IOnServiceStatusChange handlers to the generic StepExecutor, which receives them with
 * the thread executor and logger; ExecuteStep forwards the status-change arguments and token to
 * one handler.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Startup.Executors.Service;

public class OnServiceStatusChangeExecutor
    : StepExecutor<IOnServiceStatusChange, ServiceStatusChangedArguments>
{
    public OnServiceStatusChangeExecutor(IEnumerable<IOnServiceStatusChange> handlers,
        IStepThreadExecutor stepThreadExecutor, ILogger<OnServiceStatusChangeExecutor> logger)
        : base(handlers, stepThreadExecutor, logger)
    {
    }

    /// <summary>
    /// The handler's task is returned without awaiting, so its exceptions and cancellation reach
    /// whoever awaits this call.
    /// </summary>
    protected override Task ExecuteStep(IOnServiceStatusChange step, ServiceStatusChangedArguments arg, CancellationToken token)
    {
        return step.OnServiceStatusChanged(arg, token);
    }
}
