/*
 * Forwards the start and stop requests for the threat protection service over a pipe-based gRPC
 * caller. The constructor gets the caller once from pipe discovery, and both methods send their
 * request through InvokeFirst. The default empty version string is passed on as it is.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Infrastructure.ThreatProtection;

public class ThreatProtectionProxyClient : IThreatProtectionProxyClient
{
    private readonly PipeCaller<IThreatProtectionGrpc> _threatProtectionGrpc;

    public ThreatProtectionProxyClient(IPipeDiscovery pipeDiscovery)
    {
        _threatProtectionGrpc = pipeDiscovery.GetCaller<IThreatProtectionGrpc>();
    }

    public async Task StartThreatProtectionService(string version = "")
    {
        await _threatProtectionGrpc.InvokeFirst(client => client.StartThreatProtectionService(version));
    }

    public async Task StopThreatProtectionService()
    {
        await _threatProtectionGrpc.InvokeFirst(client => client.StopThreatProtectionService());
    }
}
