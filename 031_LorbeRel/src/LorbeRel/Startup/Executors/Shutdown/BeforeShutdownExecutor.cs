/*
 * Runs the before-shutdown steps passed to the StepExecutor base. Each step is logged for the
 * report before and after its shutdown work. Any exception from a step is logged as an error
 * instead of being thrown.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IBeforeShutdown = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeShutdown;

namespace LorbeRel.Startup.Executors.Shutdown;

public class BeforeShutdownExecutor(IEnumerable<IBeforeShutdown> handlers,
    IStepThreadExecutor stepThreadExecutor,
    ILogger<BeforeShutdownExecutor> logger)
    : StepExecutor<IBeforeShutdown>(handlers, stepThreadExecutor, logger)
{
    /// <summary>
    /// Kept so the override logs under this class's category; the same logger is also passed to the
    /// base.
    /// </summary>
    private readonly ILogger<BeforeShutdownExecutor> _logger = logger;

    /// <summary>
    /// Asynchronously executes a defined <seealso cref="IBeforeShutdown"/> step.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <param name="step">Step for execution.</param>
    protected override async Task ExecuteStep(IBeforeShutdown step, CancellationToken token)
    {
        try
        {
            const string startedWithTeamId = "Started executing step ";
            const string finishedWithTeamId = "Finished executing step ";

            // The runtime type name tells apart different handlers that share the interface in the
            // report lines.
            var stepName = step.GetType().Name;

            _logger.LogInformationForReport(startedWithTeamId + stepName);

            await step.OnBeforeShutdown(token)
                .ConfigureAwait(false);

            // Reached only when the step completes, so a throwing step leaves a start entry with
            // no finish entry.
            _logger.LogInformationForReport(finishedWithTeamId + stepName);
        }
        catch (Exception e)
        {
            // Catches everything, cancellation included, so the failure is logged but never
            // reaches the caller.
            _logger.LogError(e, "Error while shutting down");
        }
    }
}
