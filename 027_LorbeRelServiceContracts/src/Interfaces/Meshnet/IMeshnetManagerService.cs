/*
 * Contract for the service side of meshnet. It covers enabling and disabling meshnet, applying a
 * peer map with DNS addresses, reapplying peer and routing permissions, NAT, and handling keys and
 * machine identity. Peer status changes are pushed through a settable Action property rather than
 * an event. Most operations report their outcome as a MeshnetReturnStatus.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Service.Contracts.Interfaces.Meshnet
{
    public interface IMeshnetManagerService
    {
        Action<MeshnetPeerStatusArgs> MeshnetPeerStatusChanged { get; set; }
        string MeshnetDeviceIP { get; }
        Task<string> GetPublicKey(int activeUserId);

        /// <summary>
        /// Here the current Windows users arrive as one string, while GetWindowsLoggedInUsers
        /// returns them as an array.
        /// </summary>
        Task<MeshnetReturnStatus> EnableMeshnet(int activeUserId, string meshnetDeviceIP, bool needToDelayStartup, string currentWindowsUsers);

        Task<byte[]> GetPrivateKey(int activeUserId);

        Task<MeshnetReturnStatus> StartNat();

        Task<MeshnetReturnStatus> DisableMeshnet();

        Task<MeshnetReturnStatus> Setup(MeshnetMap mapSettings, string[] dnsAddresses);

        Task<MeshnetReturnStatus> ReapplyPeersPermissions(string[] allowIncomingConnections, string[] allowReceivingFiles);

        Task<MeshnetReturnStatus> ReapplyRoutingPermissions(string[] whiteList, string[] localNetworkAccessStrings);

        Task<MeshnetReturnStatus> AllowDalroFenListenerPermissions();

        /// <summary>
        /// The file-sharing listener executable the firewall rules are made for.
        /// </summary>
        Task SetDalroFenListenerProcess(string dalroFenListenerProcessFileName);

        Task<MeshnetState> GetMeshnetState();

        Task<string> GetMachineUUID(MeshnetMachineUuidVersion version);

        Task<byte[]> GetMachineSecretKey();

        Task SaveMachineUuid(MeshnetMachineUuidVersion version);

        Task DisableAppliedRules();

        Task CleanupKeys();

        Task<string> GetSavedUniqueMachineIdentifier();

        /// <summary>
        /// Key checks and generation are per user id, and GenerateKeys returns its result as a
        /// string.
        /// </summary>
        Task<bool> ValidKeysExists(int userId);
        Task<string> GenerateKeys(int userId);
        Task<string[]> GetWindowsLoggedInUsers();
    }
}
