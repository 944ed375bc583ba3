/*
 * Runs IOnInvokeWithArgs handlers through the argument-less StepExecutor base; the startup
 * arguments come from an injected accessor held by this executor instead of a per-call argument.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Startup.Executors.Startup;

public class OnInvokeWithArgsExecutor : StepExecutor<IOnInvokeWithArgs>
{
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;

    public OnInvokeWithArgsExecutor(IEnumerable<IOnInvokeWithArgs> handlers, IStartupArgumentsAccessor startupArgumentsAccessor, IStepThreadExecutor stepThreadExecutor, ILogger<OnInvokeWithArgsExecutor> logger) : base(handlers, stepThreadExecutor, logger)
    {
        _startupArgumentsAccessor = startupArgumentsAccessor;
    }

    protected override Task ExecuteStep(IOnInvokeWithArgs step, CancellationToken token)
    {
        // The same injected accessor instance is handed to every handler step this executor runs.
        return step.OnInvoke(_startupArgumentsAccessor);
    }
}
