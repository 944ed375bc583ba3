/*
 * Meshnet control contract that covers several operations: enabling with an optional delayed
 * startup, refreshing the private key, applying a mesh map, starting NAT, disabling, reapplying
 * peer and routing permissions, and cleaning up keys. GetMeshnetState takes a string naming what
 * triggered the query.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetManager
{
    Task<MeshnetReturnStatus> Enable(bool needToDelayStartup);
    Task<bool> RefreshPrivateKey();
    Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap);
    Task<MeshnetReturnStatus> StartNat();
    Task<MeshnetReturnStatus> DisableMesh();
    Task<MeshnetState> GetMeshnetState(string triggerBy);
    Task<MeshnetReturnStatus> ReapplyPeersPermissions();
    Task<MeshnetReturnStatus> ReapplyRoutingPermissions();
    Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions();
    Task CleanupKeys();
    Task<string[]> GetWindowsLoggedInUsers();
}
