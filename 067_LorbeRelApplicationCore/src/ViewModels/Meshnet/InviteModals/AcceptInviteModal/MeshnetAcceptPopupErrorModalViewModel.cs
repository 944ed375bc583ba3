/*
 * Modal view model for a failed meshnet invite acceptance, showing a title and body fixed at
 * construction and taking CurrentTheme from the theme manager. Each activation, once the base
 * activation has finished, publishes a MeshnetInvitationExpired message through the event facade.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Notifications.Meshnet.Invitation;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

public class MeshnetAcceptPopupErrorModalViewModel : ThemeAwareScreen
{
    private readonly IEventFacade _eventFacade;

    public MeshnetAcceptPopupErrorModalViewModel(string title, string body, IThemeManager themeManager, IEventFacade eventFacade)
    {
        Title = title;
        Body = body;
        _eventFacade = eventFacade;
        CurrentTheme = themeManager.GetCurrentTheme();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await _eventFacade.Publish(new MeshnetInvitationExpired());
    }

    public string Title { get; }

    public string Body { get; }
}
