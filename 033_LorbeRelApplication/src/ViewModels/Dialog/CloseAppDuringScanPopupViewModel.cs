/*
 * Backs the prompt shown when the app is closed while a scan runs. Whether a VPN connection is
 * active decides, once at construction, the analytics modal name and the title and description
 * keys. Each button first publishes a button analytics notification tagged with that modal name,
 * then runs the matching base message-box handler. Activation publishes a screen notification.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Dialog;

public class CloseAppDuringScanPopupViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly string _modalName;
    /// <summary>
    /// Backing field for the checkbox; it is only read when Close anyway is pressed.
    /// </summary>
    private bool _dontAskAgain;

    public IAsyncRelayCommand CloseAnywayCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }

    public IAsyncRelayCommand CloseCommand { get; }

    public TranslationKeys TitleTranslationKey { get; }

    public TranslationKeys DescriptionTranslationKey { get; }

    public bool DontAskAgain
    {
        get => _dontAskAgain;
        set
        {
            if (_dontAskAgain == value)
            {
                return;
            }

            _dontAskAgain = value;
            NotifyOfPropertyChange(nameof(DontAskAgain));
        }
    }

    public CloseAppDuringScanPopupViewModel(IEventFacade eventFacade, bool isVpnConnected)
    {
        _eventFacade = eventFacade;
        // Every analytics notification from this instance reuses this name, so it is fixed here
        // and does not follow later VPN changes.
        _modalName = isVpnConnected ? "protect_close_app_scan_vpn_active_modal" : "protect_close_app_scan_active_modal";
        TitleTranslationKey = isVpnConnected
            ? TranslationKeys.CloseAppDuringVpnConnectedScanPopupTitle
            : TranslationKeys.CloseAppDuringScanPopupTitle;
        DescriptionTranslationKey = isVpnConnected
            ? TranslationKeys.CloseAppDuringVpnConnectedScanPopupDescription
            : TranslationKeys.CloseAppDuringScanPopupDescription;
        CloseAnywayCommand = new AsyncRelayCommand(CloseAnyway);
        CancelCommand = new AsyncRelayCommand(Cancel);
        CloseCommand = new AsyncRelayCommand(Close);
    }    

    /// <summary>
    /// Sends the value dont_ask_again when the checkbox is ticked and null otherwise, so the choice
    /// is recorded with the click.
    /// </summary>
    public async Task CloseAnyway()
    {
        // First we send analytics and then close app. Do not create separate commands for it.
        await SendButtonAnalytics("protect_close_anyway", DontAskAgain ? "dont_ask_again" : null);
        await OnPrimaryButtonClicked();
    }

    public async Task Cancel()
    {
        await SendButtonAnalytics("cancel");
        await OnSecondaryButtonClicked();
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);
        // Unlike the button events, the screen event has an empty first argument and puts the
        // modal name second.
        await _eventFacade.Publish(new UiAnalyticsNotification(string.Empty, _modalName, UIAnalyticItemType.Screen, null), ct);
    }

    /// <summary>
    /// Reports the click under the cancel button name, as Cancel does, but then runs the tertiary
    /// handler instead of the secondary one.
    /// </summary>
    private async Task Close()
    {
        await SendButtonAnalytics("cancel");
        await OnTertiaryButtonClicked();
    }

    /// <summary>
    /// The value defaults to null, so most buttons send only their name.
    /// </summary>
    private Task SendButtonAnalytics(string button, string value = null)
    {
        return _eventFacade.Publish(new UiAnalyticsNotification(_modalName, button, UIAnalyticItemType.Button, value));
    }
}
