/*
 * Exposes starting, stopping and checking the threat protection Windows service over the IPC gRPC
 * layer, forwarding each call to IThreatProtectionWindowsService.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Service.ThreatProtection;

public sealed class ThreatProtectionGrpc : IGrpcService<IThreatProtectionGrpc>,
    IThreatProtectionGrpc
{
    private readonly IThreatProtectionWindowsService _service;

    public ThreatProtectionGrpc(IThreatProtectionWindowsService service)
    {
        _service = service;
    }

    /// <summary>
    /// The synchronous service calls run on a thread-pool thread through Task.Run, so the blocking
    /// reinstall and 30-second status waits do not hold the caller's thread.
    /// </summary>
    public async Task StartThreatProtectionService(string version = "")
    {
        await Task.Run(() => { _service.StartService(version); });
    }

    public async Task StopThreatProtectionService()
    {
        await Task.Run(_service.StopService);
    }

    public async Task<bool> IsRunning()
    {
        return await Task.Run(_service.IsRunning);
    }
}
