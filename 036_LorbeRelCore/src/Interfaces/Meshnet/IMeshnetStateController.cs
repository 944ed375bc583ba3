/*
 * Starts, stops and synchronizes Meshnet. Stop requires a reason string, Start and Stop both
 * record whether the user asked, and Stop and Synchronize accept a force flag.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetStateController
{
    Task Start(bool userRequested = false, string analyticFromReference = "");
    Task Stop(string reason, bool userRequested = false, bool forceStop = false);
    Task Synchronize(bool forceStop = false);
    Task<MeshnetState> GetMeshnetState();
    Task ShowMultiWindowsUsersPopUpIfNeeded();
}
