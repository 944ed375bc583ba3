/*
 * Holds no state; its only action closes this expired-invitation screen.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

public class MeshnetExpiredInviteModalViewModel : Screen
{
    public async Task Close()
    {
        await TryCloseAsync();
    }
}
