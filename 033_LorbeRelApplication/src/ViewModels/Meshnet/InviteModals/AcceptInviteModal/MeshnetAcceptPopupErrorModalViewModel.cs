/*
 * Read-only error popup: its title, body and button text are fixed at construction, and Close
 * simply closes the screen.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

public class MeshnetAcceptPopupErrorModalViewModel : Screen
{
    public MeshnetAcceptPopupErrorModalViewModel(string title, string body, string primaryButtonText)
    {
        Title = title;
        Body = body;
        PrimaryButtonText = primaryButtonText;
    }

    public string Title { get; }

    public string Body { get; }

    public string PrimaryButtonText { get; }

    public async Task Close()
    {
        await TryCloseAsync();
    }
}
