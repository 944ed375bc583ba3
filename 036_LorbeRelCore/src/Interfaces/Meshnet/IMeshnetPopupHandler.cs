/*
 * Handles the two Meshnet modal messages, invite and accept-invite, each with cancellation
 * support, and exposes LaunchDebug as a separate async entry point.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet
{
    public interface IMeshnetPopupHandler
    {
        Task HandleAsync(ShowMeshnetInviteModalMessage inviteMessage, CancellationToken cancellationToken);
        Task HandleAsync(ShowMeshnetAcceptInviteModalMessage acceptInviteMessage, CancellationToken cancellationToken);
        Task LaunchDebug();
    }
}
