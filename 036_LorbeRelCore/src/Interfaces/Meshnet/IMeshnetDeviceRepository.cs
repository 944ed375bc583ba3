/*
 * Contract for Meshnet device and invitation data: listing devices, registering or deleting this
 * machine, fetching the mesh map, handling invites, and setting per-peer permissions and
 * nicknames. Changing calls return tasks of Result or MeshnetReturnStatus values, while the peer
 * IP lists, device lookups and CurrentMeshnetUser are synchronous. The MeshnetMap alias binds that
 * name to the Models.Meshnet.Contracts type, because a using alias takes precedence over
 * same-named types from the imported namespaces.
 */
using System.Net;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.Functional;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetDeviceRepository
{
    /// <summary>
    /// Both device queries take the same fetchFromApi flag, which defaults to false when omitted.
    /// </summary>
    Task<MeshnetDevice[]> GetDevices(bool fetchFromApi = false);
    Task<int> GetDevicesCount(bool fetchFromApi = false);
    Task<Result<MeshnetMachineInfo>> RegisterMachine();
    Task<Result> DeleteMachine(MeshnetDevice meshnetDevice);
    Task<Result<MeshnetMap>> GetMeshMap();
    /// <summary>
    /// InviteDevice and AcceptInvite take the same four permission flags in the same order; the
    /// Permission members below then change one permission at a time for a peer identified by
    /// string.
    /// </summary>
    Task<MeshnetReturnStatusWithError> InviteDevice(
        string email,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles
    );
    Task<MeshnetReturnStatusWithError> AcceptInvite(
        string inviteToken,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles
    );
    Task<MeshnetReturnStatus> CancelInvite(string inviteToken);
    Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken);
    Task<MeshnetReturnStatus> SendFileTransferNotification(
        string deviceIp,
        string fileNameTitle,
        int filesCount
    );
    Task<MeshnetReturnStatus> PermissionIncomingConnection(
        string peerIdentifier,
        bool allowIncomingConnection
    );
    Task<MeshnetReturnStatus> PermissionTrafficRouting(
        string peerIdentifier,
        bool allowTrafficRouting
    );
    Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(
        string peerIdentifier,
        bool allowLocalNetworkAccess
    );
    Task<MeshnetReturnStatus> PermissionPeerSendFiles(
        string peerIdentifier,
        bool allowReceivingFiles
    );
    Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(
        string peerIdentifier,
        bool autoAccept
    );
    Task<MeshnetReturnStatusWithError> RenamePeerMachine(
        string peerIdentifier,
        string nickname
    );
    Task<MeshnetReturnStatusWithError> RenameYourMachine(string nickname);

    Task<MeshnetInvitation[]> GetSentInvites();
    Task<MeshnetInvitation[]> GetReceivedInvites();
    void CleanCache();
    /// <summary>
    /// These four synchronous lists correspond to the permission setters above: incoming
    /// connections, receiving files, traffic routing and local network access.
    /// </summary>
    IPAddress[] PeersAllowingIncomingConnections();
    IPAddress[] PeersAllowingReceivingFiles();
    IPAddress[] AllowedPeersTrafficRouting();
    IPAddress[] AllowedPeersLocalNetworkAccess();
    /// <summary>
    /// Each lookup takes a plain string, either an IP or a MagicDNS name, and returns a single
    /// MeshnetDevice.
    /// </summary>
    MeshnetDevice GetDeviceByIp(string deviceIp);
    MeshnetDevice GetDeviceByMagicDNS(string magicDns);
    MeshnetUser CurrentMeshnetUser { get; }
    Task<Result> DisableMeshnetFeature();
}
