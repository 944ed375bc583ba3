/*
 * Service-level meshnet invite operations: send, accept, cancel and reject invites, list sent and
 * received ones, and sync notifications with received invites.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet.Service;

public interface IMeshnetServiceInvites
{
    /// <summary>
    /// Sending and accepting both take the same four permission flags for the peer; CancelInvite
    /// alone returns a status without error details.
    /// </summary>
    Task<MeshnetReturnStatusWithError> InviteDevice(
        string email,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles);
    Task<MeshnetReturnStatusWithError> AcceptInvite(
        string inviteToken,
        bool allowIncomingConnection,
        bool allowTrafficRouting,
        bool allowPeerLocalNetworkAccess,
        bool allowPeerSendFiles);
    Task<MeshnetReturnStatus> CancelInvite(string inviteToken);
    Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken);
    Task<MeshnetInvitation[]> GetSentInvites();
    Task<MeshnetInvitation[]> GetReceivedInvites();
    void SyncNotificationWithReceivedInvites(MeshnetInvitation[] receivedInvites);
}
