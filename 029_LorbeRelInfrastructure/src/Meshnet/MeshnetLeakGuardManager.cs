using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;

namespace LorbeRel.Infrastructure.Meshnet;

/// <summary>
/// Forwards the request to the background service client unchanged; this class holds no state and
/// does not track whether leak guard is already on. The service offers its temporary leak block
/// (with no apps added) as this call, so it also serves as the temporary leak protection the
/// reconnect demander turns on.
/// </summary>
public class MeshnetLeakGuardManager : IMeshnetLeakGuardManager, ITemporaryLeakProtectionManager
{
    private readonly IMeshnetServiceClient _serviceClient;

    public MeshnetLeakGuardManager(IMeshnetServiceClient serviceClient)
    {
        _serviceClient = serviceClient;
    }

    public Task EnableMeshnetLeakGuard()
    {
        return _serviceClient.EnableMeshnetLeakGuard();
    }

    public Task EnableTemporaryLeakProtection() => EnableMeshnetLeakGuard();
}
