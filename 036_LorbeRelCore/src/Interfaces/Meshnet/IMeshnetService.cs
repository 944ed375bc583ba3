/*
 * Meshnet contract for turning Meshnet on or off and for querying state and the current user. It
 * also sets DalroFen and cleans keys, and DisableMesh requires a reason string.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetService
{
    Task<MeshnetTurnOnResult> TurnOnMeshnet();
    Task<MeshnetReturnStatus> DisableMesh(string reason);
    Task<MeshnetUser> CurrentMeshUser();
    Task<MeshnetState> GetMeshnetState();
    Task CleanupKeys();
    Task<bool> IsMeshnetOn();
    Task SetAndTurnOnDalroFen(bool turnOnDalroFen = false);
    Task<bool> StartupNeedsToBeDelayed();
    Task<string[]> GetWindowsLoggedInUsers();
}
