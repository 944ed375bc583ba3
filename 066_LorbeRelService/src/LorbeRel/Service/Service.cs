using System.Threading.Tasks;
using BrareVan.LorbeRel.Startup.Executors;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Routing.Server;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Service;

/// <summary>
/// What the service runs once its container is built: the before-startup steps (IBeforeStartup: the
/// OpenVPN adapters; a failing one is logged and the start goes on), the IPC server with every service
/// GrpcServicesModule registers, then the initializers (IAfterInit) and the steps that start the
/// periodic tasks (IAfterStartup); on stop, the shutdown steps (IBeforeShutdown: the leak guard, the
/// temporary leak block, the Threat Protection firewall rules, Meshnet's tunnel, the VPN connection)
/// before the IPC server closes.
/// </summary>
public class Service
{
    private readonly System.Lazy<MelranexGrpcServerRouter> _ipcServer;
    private readonly IStepExecutor<IBeforeStartup> _beforeStartup;
    private readonly IStepExecutor<IAfterInit> _afterInit;
    private readonly IStepExecutor<IAfterStartup> _afterStartup;
    private readonly IStepExecutor<IBeforeShutdown> _beforeShutdown;
    private readonly IStepExecutor<LorbeRel.Core.Interfaces.Startup.IBeforeShutdown> _vpnBeforeShutdown;
    private readonly IPipeDiscovery _pipeDiscovery;

    public Service(
        System.Lazy<MelranexGrpcServerRouter> ipcServer,
        IStepExecutor<IBeforeStartup> beforeStartup,
        IStepExecutor<IAfterInit> afterInit,
        IStepExecutor<IAfterStartup> afterStartup,
        IStepExecutor<IBeforeShutdown> beforeShutdown,
        IStepExecutor<LorbeRel.Core.Interfaces.Startup.IBeforeShutdown> vpnBeforeShutdown,
        IPipeDiscovery pipeDiscovery)
    {
        _ipcServer = ipcServer;
        _beforeStartup = beforeStartup;
        _afterInit = afterInit;
        _afterStartup = afterStartup;
        _beforeShutdown = beforeShutdown;
        _vpnBeforeShutdown = vpnBeforeShutdown;
        _pipeDiscovery = pipeDiscovery;
    }

    public string Channel => _ipcServer.Value.Channel;

    public async Task Start()
    {
        await _beforeStartup.Execute().SafeIgnore();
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
        _beforeShutdown.Execute().GetAwaiter().GetResult();
        _vpnBeforeShutdown.Execute().GetAwaiter().GetResult();
        if (_ipcServer.IsValueCreated)
        {
            _ipcServer.Value.Dispose();
        }
    }
}
