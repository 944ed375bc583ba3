/*
 * Backs a three-button trust-network message box, reusing BaseMessageBoxViewModel's button
 * handling and sending analytics when it opens and for each button choice. The class is partial
 * because each [RelayCommand] method becomes a generated command property: TrustCommand,
 * CancelCommand and CloseCommand.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Dialog;

public sealed partial class TrustNetworkDialogViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;

    public TrustNetworkDialogViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Published after base activation, with the activation token passed through.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.PopupOpen, "trusted_wifi_popup", ""), cancellationToken);
    }

    [RelayCommand]
    private async Task Trust()
    {
        await OnPrimaryButtonClicked();
        SendResultAnalytics("trusted_wifi_popup_continue");
    }

    [RelayCommand]
    private async Task Cancel()
    {
        await OnSecondaryButtonClicked();
        // Cancel and Close both report cancel, so analytics cannot tell the secondary and tertiary
        // buttons apart.
        SendResultAnalytics("cancel");
    }

    [RelayCommand]
    private async Task Close()
    {
        await OnTertiaryButtonClicked();
        SendResultAnalytics("cancel");
    }

    private void SendResultAnalytics(string action)
    {
        _eventFacade.PublishAndForget(new UiAnalyticsNotification(
            "trusted_wifi_popup",
            action,
            UIAnalyticItemType.Button));
    }
}
