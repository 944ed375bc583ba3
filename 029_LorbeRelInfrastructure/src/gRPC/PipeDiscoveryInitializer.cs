using System.Threading.Tasks;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Interfaces.Startup;
using Melranex.Communication.Ipc.Discovery;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.gRPC;

/// <summary>
/// the start's before-init step that sets up pipe discovery, so the service's pipe
/// (its name carries a new guid each start) and the other IPC servers are found before the
/// initializers call them. Discovery goes on watching the pipes in the background; the start
/// does not wait for the first look-up (every pipe found is asked for its capability).
/// </summary>
public class PipeDiscoveryInitializer : IBeforeInit
{
    private readonly IPipeDiscovery _pipeDiscovery;
    private readonly ILogger<PipeDiscoveryInitializer> _logger;

    public PipeDiscoveryInitializer(IPipeDiscovery pipeDiscovery, ILogger<PipeDiscoveryInitializer> logger)
    {
        _pipeDiscovery = pipeDiscovery;
        _logger = logger;
    }

    public Task OnBeforeInit()
    {
        _pipeDiscovery.InitialSetup().SafeIgnore(_logger);
        return Task.CompletedTask;
    }
}
