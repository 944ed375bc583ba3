/*
 * Modal view model for an expired meshnet invite whose CurrentTheme is read from the theme manager
 * at construction. Each activation, after the base activation completes, publishes a
 * MeshnetInvitationPeerAlreadyInMesh message through the event facade.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Notifications.Meshnet.Invitation;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

public class MeshnetExpiredInviteModalViewModel : ThemeAwareScreen
{
    private readonly IEventFacade _eventFacade;

    public MeshnetExpiredInviteModalViewModel(IThemeManager themeManager, IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        CurrentTheme = themeManager.GetCurrentTheme();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await _eventFacade.Publish(new MeshnetInvitationPeerAlreadyInMesh());
    }
}
