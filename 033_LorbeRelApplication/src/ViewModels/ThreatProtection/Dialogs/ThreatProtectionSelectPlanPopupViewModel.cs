/*
 * Plan-selection popup with one action: it publishes ActivateFreshSubscriptionClicked tagged
 * "tp_sub_dialog", awaits the publish, and only then closes itself.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Dialogs;

public class ThreatProtectionSelectPlanPopupViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    public ThreatProtectionSelectPlanPopupViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task Click()
    {
        await _eventFacade.Publish(new ActivateFreshSubscriptionClicked("tp_sub_dialog"));
        await TryCloseAsync();
    }
}
