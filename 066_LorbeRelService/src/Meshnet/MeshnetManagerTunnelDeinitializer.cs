/*
 * Before the service shuts down, this turns meshnet off and then removes the rules it applied, and
 * its Weight of 2 sets where it falls among IBeforeShutdown handlers.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.ServiceProxy.Meshnet;

namespace LorbeRel.Service.Meshnet;

public class MeshnetManagerTunnelDeinitializer : IBeforeShutdown
{
    private readonly IMeshnetManagerTunnelGrpc _meshnetManagerTunnel;

    public MeshnetManagerTunnelDeinitializer(IMeshnetManagerTunnelGrpc meshnetManagerTunnel) =>
        _meshnetManagerTunnel = meshnetManagerTunnel;
    public int Weight => 2;

    public async Task OnBeforeShutdown(CancellationToken ct)
    {
        // Disabling meshnet comes first, and the applied rules are removed only after that call
        // completes.
        await _meshnetManagerTunnel.DisableMeshnet();
        await _meshnetManagerTunnel.DisableAppliedRules();
    }
}
