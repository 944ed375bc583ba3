/*
 * Asynchronous contract for the meshnet tunnel. It enables and disables the tunnel, applies peer,
 * DNS and routing permissions, starts NAT and the leak guard, and manages keys and machine
 * identifiers.
 */
using LorbeRel.Core.Models.Meshnet.Contracts;
using System.Threading.Tasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.ServiceProxy.Meshnet
{
    public interface IMeshnetManagerTunnelGrpc
    {
        Task EnableMeshnetLeakGuard();

        /// <summary>
        /// The public key comes back as text and the private key as raw bytes; both are looked up
        /// by the active user id.
        /// </summary>
        Task<string> GetPublicKey(int activeUserId);

        Task<byte[]> GetPrivateKey(int activeUserId);

        /// <summary>
        /// The signed-in Windows users are passed here as one string, while GetWindowsLoggedInUsers
        /// returns them as an array.
        /// </summary>
        Task<MeshnetReturnStatus> EnableMeshnet(
            int activeUserId,
            string meshnetDeviceIp,
            bool needToDelayStartup,
            string currentWindowsUsers);

        Task<MeshnetReturnStatus> StartNat();

        Task<MeshnetReturnStatus> DisableMeshnet();
        Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses);
        Task<MeshnetReturnStatus> ReapplyPeersPermissions(
            string[] allowIncomingConnections,
            string[] allowReceivingFiles);

        Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessList);

        Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions();

        Task<MeshnetState> GetMeshnetState();

        /// <summary>
        /// Reading and saving the machine UUID both take a MeshnetMachineUuidVersion argument.
        /// </summary>
        Task<string> GetMachineUUID(MeshnetMachineUuidVersion version);

        Task<byte[]> GetMachineSecretKey();

        Task SaveMachineUuid(MeshnetMachineUuidVersion version);

        Task DisableAppliedRules();
        Task CleanupKeys();
        Task<string> GetSavedUniqueMachineIdentifier();

        Task<bool> ValidKeysExists(int userId);
        Task<string> GenerateKeys(int userId);
        Task<string[]> GetWindowsLoggedInUsers();
    }
}
