using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;

namespace LorbeRel.Infrastructure.Meshnet;

/// <summary>
/// Turns on the service's temporary leak block while the VPN reconnects for Meshnet. The service
/// offers it as the Meshnet leak guard (its temporary leak protection with no apps added).
/// </summary>
public class TemporaryLeakProtectionManager : ITemporaryLeakProtectionManager
{
    private readonly IMeshnetServiceClient _serviceClient;

    public TemporaryLeakProtectionManager(IMeshnetServiceClient serviceClient)
    {
        _serviceClient = serviceClient;
    }

    public Task EnableTemporaryLeakProtection() => _serviceClient.EnableMeshnetLeakGuard();
}
