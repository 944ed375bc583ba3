/*
 * Passes each lifecycle callback on to every module. For each ModuleConfigurationBuilder it opens
 * a fresh scope on that module's service provider, resolves all implementations of the matching
 * hook interface there, logs each handler's type at debug level and invokes it. Modules, and the
 * handlers within one module, run concurrently through Task.WhenAll, so their order is not fixed.
 * The returned task finishes only when all of them have finished, and it faults if any handler
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Application.Lifetime;

internal class StartupModuleNotifier :
    IAfterInit, IBeforeStartup, IAfterStartup, IBeforeShutdown, IOnServiceStatusChange
{
    private readonly IEnumerable<ModuleConfigurationBuilder> _modules;
    private readonly ILogger<StartupModuleNotifier> _logger;

    public StartupModuleNotifier(IEnumerable<ModuleConfigurationBuilder> modules, ILogger<StartupModuleNotifier> logger)
    {
        _modules = modules;
        _logger = logger;
    }

    public Task OnBeforeStartup()
    {
        return Execute<IBeforeStartup>(handler =>
        {
            _logger.LogDebug("Executing {Name}", handler.GetType().Name);
            return handler.OnBeforeStartup();
        });
    }

    public Task OnAfterInit()
    {
        return Execute<IAfterInit>(handler =>
        {
            _logger.LogDebug("Executing {Name}", handler.GetType().Name);
            return handler.OnAfterInit();
        });
    }

    public Task OnAfterStartup()
    {
        return Execute<IAfterStartup>(handler =>
        {
            _logger.LogDebug("Executing {Name}", handler.GetType().Name);
            return handler.OnAfterStartup();
        });
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        return Execute<IBeforeShutdown>(handler =>
        {
            _logger.LogDebug("Executing {Name}", handler.GetType().Name);
            // The shutdown token is handed unchanged to every handler.
            return handler.OnBeforeShutdown(ct);
        });
    }

    public Task OnServiceStatusChanged(LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatusChangedArguments status, CancellationToken cancellationToken)
    {
        return Execute<IOnServiceStatusChange>(handler =>
        {
            _logger.LogDebug("Executing {Name}", handler.GetType().Name);
            return handler.OnServiceStatusChanged(status, cancellationToken);
        });
    }

    /// <summary>
    /// Every module's work is started before anything is awaited, so a slow module does not hold
    /// back the others. With no modules, the task completes at once.
    /// </summary>
    private async Task Execute<T>(Func<T, Task> func)
    {
        await Task.WhenAll(_modules
            .Select(moduleConfigurationBuilder => ExecuteInModule(func, moduleConfigurationBuilder)))
            .ConfigureAwait(false);
    }

    private static async Task ExecuteInModule<T>(Func<T, Task> func, ModuleConfigurationBuilder module)
    {
        // A new scope per event means scoped handlers are created for this call only. The using
        // statement disposes them after the awaited WhenAll has finished.
        using var scope = module.ServiceProvider.CreateScope();
        await Task.WhenAll(scope.ServiceProvider.GetServices<T>().Select(func)).ConfigureAwait(false);
    }
}
