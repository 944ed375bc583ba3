/*
 * Drives the prompts around disconnecting and closing the app. The stay-connected dialog is
 * reduced to accepted or not. The close-during-scan confirmation first reads one of two stored
 * don't-ask-again flags, chosen by whether the VPN is connected. It shows the shell and the popup
 * only when that flag is unset, and saves the flag only when the user accepts with the box ticked.
 * NavigateToClose runs the close navigation through the dispatcher.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.MessageBoxes;

/// <summary>
/// Handles stay-connected prompt UI
/// </summary>
public class StayConnectedToVpnPromptService : IStayConnectedToVpnPromptService
{
    private readonly IDialogService _dialogService;
    private readonly INavigator _navigator;
    private readonly IEventFacade _eventFacade;
    private readonly IDispatcher _dispatcher;
    private readonly ICloseAppDuringScanConfigStore _closeAppDuringScanConfig;

    public StayConnectedToVpnPromptService(IDialogService dialogService, INavigator navigator, IEventFacade eventFacade,
        IDispatcher dispatcher, ICloseAppDuringScanConfigStore closeAppDuringScanConfig)
    {
        _dialogService = dialogService;
        _navigator = navigator;
        _eventFacade = eventFacade;
        _dispatcher = dispatcher;
        _closeAppDuringScanConfig = closeAppDuringScanConfig;
    }

    /// <summary>
    /// Shows stay-connected prompt after disconnect
    /// </summary>
    public async Task<bool> ShowStayConnectedToVpnDialog()
    {
        var dialog = new StayConnectedToVpnPopupViewModel(_eventFacade);
        var result = await _dialogService.ShowCustomConfirmationDialog(dialog);
        // Only Accept yields true; any other result yields false.
        return result == ConfirmationDialogResult.Accept;
    }

    /// <summary>
    /// Shows close-during-scan prompt if needed, and saves fresh preference when requested.
    /// </summary>
    public async Task<bool> ConfirmCloseDuringSystemScan(bool isVpnConnected)
    {
        // A saved preference for the current case counts as consent, so neither the shell request
        // nor the popup happens.
        if (await IsDontAskAgainSaved(isVpnConnected))
            return true;

        // The shell request is published and awaited before the popup is created.
        await _eventFacade.Publish(new ShowShell());

        var popup = new CloseAppDuringScanPopupViewModel(_eventFacade, isVpnConnected);
        var result = await _dialogService.ShowCustomConfirmationDialog(popup);
        // Declining returns false and leaves the stored preference untouched, even if the box was
        // ticked.
        if (result != ConfirmationDialogResult.Accept)
            return false;

        // The saved flag matches isVpnConnected, so accepting with the VPN on does not suppress
        // the prompt shown with the VPN off.
        if (popup.DontAskAgain)
            await SaveDontAskAgain(isVpnConnected);

        return true;
    }

    /// <summary>
    /// Navigates to closing menu item.
    /// </summary>
    public async Task NavigateToClose()
    {
        // The search is cleared before navigating, and both steps are handed to the dispatcher
        // rather than run directly on the caller's thread.
        await _dispatcher.InvokeAsync(async () =>
        {
            _eventFacade.PublishAndForget(new ClearAndDeactivateSearch());
            await _navigator.NavigateToClosing();
        });
    }

    /// <summary>
    /// Picks the flag for the VPN-connected case or for the scan-only case; SaveDontAskAgain below
    /// writes the same pair.
    /// </summary>
    private Task<bool> IsDontAskAgainSaved(bool isVpnConnected) =>
        isVpnConnected
            ? _closeAppDuringScanConfig.GetDontAskWhenVpnAndScanActive()
            : _closeAppDuringScanConfig.GetDontAskWhenScanActive();

    private Task SaveDontAskAgain(bool isVpnConnected) =>
        isVpnConnected
            ? _closeAppDuringScanConfig.SetDontAskWhenVpnAndScanActive(true)
            : _closeAppDuringScanConfig.SetDontAskWhenScanActive(true);
}
