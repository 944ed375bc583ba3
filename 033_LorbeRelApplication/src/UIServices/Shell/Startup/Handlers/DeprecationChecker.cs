/*
 * Startup view handler that runs the app deprecation check and hands its boolean result back
 * unchanged as the handler's result, logging before and after.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Interfaces.Deprecation;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

internal class DeprecationChecker : IStartupViewHandler
{
    private readonly IAppDeprecationService _appDeprecationService;
    private readonly ILogger<DeprecationChecker> _log;

    public DeprecationChecker(IAppDeprecationService appDeprecationService, ILogger<DeprecationChecker> log)
    {
        _appDeprecationService = appDeprecationService;
        _log = log;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);
        // Exceptions from the check are not caught here. They propagate to the caller of Execute,
        // and the finish log line is skipped.
        var result = await _appDeprecationService.DeprecationCheck();
        _log.LogInformation("Finished Executing {name}", GetType().Name);
        return result;
    }
}
