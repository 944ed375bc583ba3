using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Messages.Application;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// Forwards a FeatureAvailabilityChanged to the availability-aware services registered inside
/// every module's own service provider, as StartupModuleNotifier does for lifecycle callbacks.
/// </summary>
internal class FeatureAvailabilityNotifier : INotificationHandler<FeatureAvailabilityChanged>
{
    private readonly IEnumerable<ModuleConfigurationBuilder> _modules;
    private readonly ILogger<FeatureAvailabilityNotifier> _logger;

    public FeatureAvailabilityNotifier(IEnumerable<ModuleConfigurationBuilder> modules, ILogger<FeatureAvailabilityNotifier> logger)
    {
        _modules = modules;
        _logger = logger;
    }

    public Task Handle(FeatureAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // Modules are notified together; a module whose container is not built yet is skipped.
        return Task.WhenAll(_modules
            .Where(module => module.ServiceProvider != null)
            .Select(module => NotifyModule(module.ServiceProvider!, cancellationToken)));
    }

    private async Task NotifyModule(IServiceProvider serviceProvider, CancellationToken ct)
    {
        using var scope = serviceProvider.CreateScope();
        foreach (var handler in scope.ServiceProvider.GetServices<IAvailabilityChangeAware>())
        {
            _logger.LogDebug("Executing {Name}", handler.GetType().Name);
            await handler.OnAvailabilityChange(ct).ConfigureAwait(false);
        }
    }
}
