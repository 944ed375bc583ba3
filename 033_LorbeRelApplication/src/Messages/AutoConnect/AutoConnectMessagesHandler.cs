/*
 * Shows message boxes in response to auto-connect events. A temporary-disable message offers a
 * dialog that navigates to connection settings when confirmed. A no-network pause message sets a
 * paused flag and shows a dialog, recording when the user dismisses it. When the VPN later reports
 * Disconnected while paused and the network is auto-connectable, a dialog announces that
 * auto-connect proceeds. Popups are closed first if the pause dialog is still open.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Connection.Extensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

// ReSharper disable CheckNamespace

namespace LorbeRel.Application.Messages.AutoConnect;

public class AutoConnectMessagesHandler :
    IEventHandler<AutoConnectTemporaryDisabledMessage>,
    IEventHandler<AutoConnectPausedDueToNoNetMessage>,
    IEventHandler<VpnConnectionStateChanged>
{
    private IMessageBoxesHandler _messageBoxHandler;
    private IDialogService _dialogService;
    private IAutoConnectResolver _autoConnectResolver;
    private readonly INavigator _navigator;

    /// <summary>
    /// False while the pause dialog is still awaiting the user and true once it returns. It decides
    /// whether open popups must be closed first.
    /// </summary>
    private bool _userReactedToAutoConnectPausedNoNet;

    /// <summary>
    /// Set by the pause message and cleared on every Disconnected state, so the proceed dialog
    /// appears at most once per pause.
    /// </summary>
    private bool _autoConnectPausedDueToNoNet;

    public AutoConnectMessagesHandler(
        IMessageBoxesHandler messageBoxHandler,
        IDialogService dialogService,
        INavigator navigator,
        IAutoConnectResolver autoConnectResolver)
    {
        _messageBoxHandler = messageBoxHandler;
        _dialogService = dialogService;
        _autoConnectResolver = autoConnectResolver;
        _navigator = navigator;
    }

    public async Task Handle(AutoConnectTemporaryDisabledMessage message, CancellationToken cancellationToken)
    {
        var goToSettings = await _messageBoxHandler.ShowOkDialog(
            TranslationKeys.TemporarySettingsTitle.GetEnumValue(),
            TranslationKeys.TemporarySettingsText.GetEnumValue(),
            TranslationKeys.Button_Settings.GetEnumValue());

        if (goToSettings)
        {
            await _navigator.NavigateToConnectionSettings(cancellationToken);
        }
    }

    public async Task Handle(AutoConnectPausedDueToNoNetMessage message, CancellationToken cancellationToken)
    {
        _autoConnectPausedDueToNoNet = true;
        // Reset before the dialog opens, so a dismissal from an earlier pause does not count for
        // this one.
        _userReactedToAutoConnectPausedNoNet = false;

        await _messageBoxHandler.ShowOkDialog(
            TranslationKeys.AutoconnectvpnNoNetPausedTitle.GetEnumValue(),
            TranslationKeys.AutoconnectvpnNoNetPausedMessage.GetEnumValue(),
            TranslationKeys.AutoConnect.GetEnumValue());

        _userReactedToAutoConnectPausedNoNet = true;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Any other VPN state is ignored and leaves the paused flag untouched.
        if (notification.State.State != VpnState.Disconnected)
        {
            return;
        }

        if (_autoConnectPausedDueToNoNet && await _autoConnectResolver.IsNetworkAutoConnectable())
        {
            await ShowAutoConnectRestoredAfterNoNet();
        }

        // Cleared even when the network is not auto-connectable, so a later disconnect does not
        // show the proceed dialog for this pause.
        _autoConnectPausedDueToNoNet = false;
    }

    private async Task ShowAutoConnectRestoredAfterNoNet()
    {
        // If the pause dialog is still open, all popups are closed, that dialog among them, before
        // the proceed dialog is shown.
        if (!_userReactedToAutoConnectPausedNoNet)
        {
            await _dialogService.CloseAllPopups();
        }

        await _messageBoxHandler.ShowOkDialog(
            TranslationKeys.AutoconnectvpnNoNetProceedTitle.GetEnumValue(),
            TranslationKeys.AutoconnectvpnNoNetProceedMessage.GetEnumValue(),
            TranslationKeys.Got_It.GetEnumValue());
    }
}
