/*
 * Backs the dialog telling the user that no dedicated IP is assigned. It publishes a
 * dip_setup_dialog screen event on activation. Its one action publishes a button event and then a
 * select-location message before closing.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Messages.DedicatedIp;

namespace LorbeRel.Application.ViewModels.Dialog;

public class NoAssignedDedicatedIpViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    public NoAssignedDedicatedIpViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Screen, "dip_setup_dialog"),
            cancellationToken);

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// The analytics event is fire-and-forget while the select-location message is awaited, so
    /// closing waits only on the latter.
    /// </summary>
    public async Task Click()
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "select_location", "dip_setup_dialog"));
        await _eventFacade.PublishAsync(new DedicatedIpSelectLocationButtonClicked(), default);
        await TryCloseAsync();
    }
}
