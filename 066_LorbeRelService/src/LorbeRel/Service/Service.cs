using System.Threading.Tasks;
using BrareVan.LorbeRel.Startup.Executors;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Routing.Server;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Service;

/// <summary>
/// What the service runs once its container is built: the IPC server with every service
/// GrpcServicesModule registers, then the initializers (IAfterInit) and the steps that start the
/// periodic tasks (IAfterStartup).
/// </summary>
public class Service
{
    private readonly System.Lazy<MelranexGrpcServerRouter> _ipcServer;
    private readonly IStepExecutor<IAfterInit> _afterInit;
    private readonly IStepExecutor<IAfterStartup> _afterStartup;
    private readonly IPipeDiscovery _pipeDiscovery;

    public Service(
        System.Lazy<MelranexGrpcServerRouter> ipcServer,
        IStepExecutor<IAfterInit> afterInit,
        IStepExecutor<IAfterStartup> afterStartup,
        IPipeDiscovery pipeDiscovery)
    {
        _ipcServer = ipcServer;
        _afterInit = afterInit;
        _afterStartup = afterStartup;
        _pipeDiscovery = pipeDiscovery;
    }

    public string Channel => _ipcServer.Value.Channel;

    public async Task Start()
    {
        // The router starts listening when it is created.
        _ = _ipcServer.Value;
        // discovery watches the pipes in the background (as the threat protection service
        // starts it), so the callers of the app's pipes find them
        _pipeDiscovery.InitialSetup().SafeIgnore();
        await _afterInit.Execute();
        await _afterStartup.Execute();
    }

    public void Stop()
    {
        if (_ipcServer.IsValueCreated)
        {
            _ipcServer.Value.Dispose();
        }
    }
}
