/*
 * Client contract for a Meshnet service. It enables and disables Meshnet, starts NAT, applies a
 * mesh map together with DNS addresses, and pushes permission lists. The key members take an
 * activeUserId or userId, so keys are requested per user. Machine identity comes from UUIDs chosen
 * by MeshnetMachineUuidVersion and from a secret key returned as raw bytes.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetServiceClient
{
    Task EnableMeshnetLeakGuard();
    /// <summary>
    /// Enable receives the current Windows users as one string, while GetWindowsLoggedInUsers
    /// returns them as an array.
    /// </summary>
    Task<MeshnetReturnStatus> Enable(int activeUserId, string meshnetDeviceIp, bool needToDelayStartup, string currentWindowsUsers);
    Task<MeshnetReturnStatus> DisableMeshnet();
    Task<MeshnetReturnStatus> StartNat();
    Task<string> GetPublicKey(int activeUserId);
    Task<MeshnetReturnStatus> SetupMesh(MeshnetMap meshMap, string[] dnsAddresses);
    /// <summary>
    /// Permission lists travel here as string arrays, whereas IMeshnetDeviceRepository exposes them
    /// as IPAddress arrays.
    /// </summary>
    Task<MeshnetReturnStatus> ReapplyPeersPermissions(
        string[] allowIncomingConnections,
        string[] allowReceivingFiles
    );
    Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessIps);
    Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions();
    Task<string> GetMachineUUID(MeshnetMachineUuidVersion version);
    Task<byte[]> GetMachineSecretKey();

    Task CleanupKeys();
    Task<byte[]> GetPrivateKey(int activeUserId);
    Task SaveMachineUuid(MeshnetMachineUuidVersion version);
    Task<string> GetSavedUniqueMachineIdentifier();
    Task<MeshnetState> GetState();
    Task<MeshnetState> GetMeshnetStateAndNotify();
    Task<bool> ValidKeysExists(int userId);
    Task<string> GenerateKeys(int userId);
    Task<string[]> GetWindowsLoggedInUsers();
    void AttachSynchronizationContext(SynchronizationContext context);
}
