/*
 * Records application lifecycle state in the state registry. At startup it registers the short app
 * name with its aliases, marks the app as running and, when an entry assembly is cached, stores
 * its version. Before shutdown it marks the app as stopped. Both hooks work synchronously and
 * return an already completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Infrastructure.States.Processes;
using LorbeRel.Application.Services.States;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Application.Lifetime;

public class AppStater : IBeforeShutdown, IBeforeStartup
{
    private readonly IStateRegistry _stateRegistry;
    private readonly IPidStateMonitoring _pidStateManagement;

    public AppStater(IStateRegistry stateRegistry, IPidStateMonitoring pidStateManagement)
    {
        _stateRegistry = stateRegistry;
        _pidStateManagement = pidStateManagement;
    }

    public Task OnBeforeStartup()
    {
        _pidStateManagement.SetAppShortName("app", new[] { "tp", "svc" });

        _stateRegistry.SetValue("app.state", LorbeRelRunning.Running);

        if (SandboxAssembliesCache.EntryAssembly is not null)
        {
            _stateRegistry.Set("app.version", SandboxAssembliesCache.EntryAssemblyVersion() ?? "0.0.0.0");
        }

        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        _stateRegistry.Set("app.state", "Stopped");

        return Task.CompletedTask;
    }
}
