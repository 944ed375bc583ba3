/*
 * Delivers each service status change to the OnServiceStatusChangeExecutor, resolved from a fresh
 * child lifetime scope. Before each delivery, the token handed to the previous delivery is
 * cancelled, so handlers still working on an older status can stop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Startup.Executors;
using LorbeRel.Startup.Executors.Service;
using Autofac;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Core.Services.Resiliency;

public class ServiceStatusNotifier : IServiceStatusNotifier, IDisposable
{
    private readonly ILifetimeScope _scope;
    private CancellationTokenSource _cancellationTokenSource = new();

    public ServiceStatusNotifier(ILifetimeScope scope)
    {
        _scope = scope;
    }
    
    public async Task Notify(ServiceStatusChangedArguments status)
    {
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
        _cancellationTokenSource = new CancellationTokenSource();

        // The child scope and everything resolved from it are disposed asynchronously once Execute
        // completes.
        await using var lifetimeScope = _scope.BeginLifetimeScope();
        await lifetimeScope.Resolve<OnServiceStatusChangeExecutor>().Execute(status, _cancellationTokenSource.Token);
    }

    public void Dispose() => _cancellationTokenSource.Dispose();
}
