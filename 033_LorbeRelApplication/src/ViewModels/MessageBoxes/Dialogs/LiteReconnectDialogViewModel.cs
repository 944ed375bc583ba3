/*
 * Drives the reconnect message box. IsTurningOn is fixed at construction for the view, and every
 * activation sends a UI analytics notification after base activation completes.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications.Connection;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

public class LiteReconnectDialogViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;

    public LiteReconnectDialogViewModel(IEventFacade eventFacade, bool isTurningOn)
    {
        this._eventFacade = eventFacade;
        this.IsTurningOn = isTurningOn;
    }

    public bool IsTurningOn { get; }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Publishes without waiting for delivery, so activation does not block on handlers or
        // their failures.
        this._eventFacade.PublishAndForget(new UiAnalyticsNotification(
            string.Empty, "reconnecting_to_vpn", UIAnalyticItemType.ItemChanged));
    }
}
