/*
 * Backs a dialog whose one action publishes an expired-subscription request tagged tp_sub_dialog,
 * then closes once that publish has been awaited.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

public class NotSubscribedTpStandaloneUserViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    public NotSubscribedTpStandaloneUserViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task Click()
    {
        await _eventFacade.PublishAsync(new ActivateExpiredSubscriptionClicked("tp_sub_dialog"), default);
        await TryCloseAsync();
    }
}
