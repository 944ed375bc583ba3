/*
 * Dialog screen that reports analytics through the injected event facade. It sends a view event
 * each time it activates. On Click it sends a click event, then awaits a buy-button message, then
 * tries to close.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Messages.DedicatedIp;

namespace LorbeRel.Application.ViewModels.Dialog;

public class NoDedicatedIpViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    public NoDedicatedIpViewModel(IEventFacade eventFacade)
        => _eventFacade = eventFacade;

    protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.View,
            "dip_sub_dialog",
            "",
            null), cancellationToken);
        return base.OnActivateAsync(cancellationToken);
    }

    public async Task Click()
    {
        // Unlike the view event, this one is published without a cancellation token.
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Click,
            "choose_plan",
            "dip_sub_dialog",
            null));
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked());
        // This is reached only after the buy message has been published, so a throwing publish
        // leaves the dialog open.
        await TryCloseAsync();
    }
}
