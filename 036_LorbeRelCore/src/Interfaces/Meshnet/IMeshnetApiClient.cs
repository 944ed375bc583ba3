/*
 * Asynchronous client for meshnet machine, peer, invite and permission operations. Every call
 * takes an optional CancellationToken and returns a Result, or a Result of a type when it yields
 * data.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.Functional;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetApiClient
{
    /// <summary>
    /// Takes no machine data; yields MeshnetMachineInfo on success.
    /// </summary>
    Task<Result<MeshnetMachineInfo>> RegisterMachine(CancellationToken cancellationToken = default);
    /// <summary>
    /// Peer operations are keyed by peerIdentifier; this method and DeleteLocalMachine share the
    /// same signature, so mixing them up cannot be caught by the compiler.
    /// </summary>
    Task<Result> DeleteMachine(string peerIdentifier, CancellationToken cancellationToken = default);
    Task<Result> DeleteLocalMachine(string peerIdentifier, CancellationToken cancellationToken = default);
    /// <summary>
    /// InviteDevice takes the invite details, while accept, cancel and reject identify the invite
    /// by its token.
    /// </summary>
    Task<Result> InviteDevice(MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken cancellationToken = default);
    Task<Result> AcceptInvite(string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken cancellationToken = default);
    Task<Result> CancelInvite(string inviteToken, CancellationToken cancellationToken = default);
    Task<Result> RejectInvite(string inviteToken, CancellationToken cancellationToken = default);
    Task<Result> SendFileTransferNotification(MeshnetFileTransferInfo transferInfo, CancellationToken cancellationToken = default);
    /// <summary>
    /// Each permission setter takes a peer identifier and one boolean that turns the named
    /// permission on or off for that peer.
    /// </summary>
    Task<Result> PermissionIncomingConnection(string peerIdentifier, bool allowIncomingConnection, CancellationToken cancellationToken = default);
    Task<Result> PermissionTrafficRouting(string peerIdentifier, bool allowTrafficRouting, CancellationToken cancellationToken = default);
    Task<Result> PermissionLocalNetworkAccess(string peerIdentifier, bool allowLocalNetworkAccess, CancellationToken cancellationToken = default);
    Task<Result> PermissionPeerSendFiles(string peerIdentifier, bool allowSendFiles, CancellationToken cancellationToken = default);
    Task<Result> PermissionAlwaysAcceptFiles(string peerIdentifier, bool autoAccept, CancellationToken cancellationToken = default);
    /// <summary>
    /// The read calls return the peer map, invitation arrays and machine list.
    /// </summary>
    Task<Result<MeshnetMap>> GetPeers(CancellationToken cancellationToken = default);
    Task<Result<MeshnetInvitationMap[]>> GetSentInvites(CancellationToken cancellationToken = default);
    Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(CancellationToken cancellationToken = default);
    Task<Result> RenamePeerMachine(string peerIdentifier, string nickname, CancellationToken cancellationToken = default);
    Task<Result> RenameYourMachine(string nickname, CancellationToken cancellationToken = default);
    Task<Result<MeshnetMachineListElement[]>> GetMeshnetMachines(CancellationToken cancellationToken = default);
}
