/*
 * Backs a three-button message box whose button handling comes from BaseMessageBoxViewModel and
 * whose outcomes are reported as UI analytics events. Each button handler awaits the base class's
 * primary, secondary or tertiary click logic before it publishes its analytics value, and
 * activation publishes a popup-open event once base activation completes.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Dialog;

public class StayConnectedToVpnPopupViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;

    public IAsyncRelayCommand TurnOffCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }

    public StayConnectedToVpnPopupViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        TurnOffCommand = new AsyncRelayCommand(TurnOff);
        CancelCommand = new AsyncRelayCommand(Cancel);
        CloseCommand = new AsyncRelayCommand(Close);
    }

    public async Task TurnOff()
    {
        await OnPrimaryButtonClicked();
        // The primary button reports quit_app, while the secondary and tertiary buttons both
        // report cancel, so closing and cancelling look the same in analytics.
        SendResultAnalytics("quit_app");
    }

    public async Task Cancel()
    {
        await OnSecondaryButtonClicked();
        SendResultAnalytics("cancel");
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        SendStayConnectedOpenAnalytics();
    }

    private async Task Close()
    {
        await OnTertiaryButtonClicked();
        SendResultAnalytics("cancel");
    }

    private void SendStayConnectedOpenAnalytics()
    {
        // The open event is filed under the tray source with the popup's name as the item, while
        // the button events below use that name as the source.
        _eventFacade.PublishAndForget(new UiAnalyticsNotification("tray", "quit_app_vpn_enabled", UIAnalyticItemType.PopupOpen));
    }

    private void SendResultAnalytics(string buttonValue)
    {
        _eventFacade.PublishAndForget(new UiAnalyticsNotification("quit_app_vpn_enabled", buttonValue, UIAnalyticItemType.Button));
    }
}
